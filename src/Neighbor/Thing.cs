/*
 * Shared definition of an item type, built by AllTheThings from the data file and referenced by
 * every spawned copy; ThingInTheWorld copies its flags and counters out per instance.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Neighbor
{
	public class Thing
	{
		public string name;
		public Thing transmog;
		public string description;
		public string prefabName = "wooden-box";
		/// <summary>
		/// Defaults to Common when the data gives no recognised rarity.
		/// </summary>
		public Rarity rarity;

		public List<ThingCategory> categories = new List<ThingCategory> ();
		public List<Verb> verbs = new List<Verb> ();
		public List<Response> responses = new List<Response>();

		public Dictionary<string,bool> flags = new Dictionary<string, bool> ();
		public Dictionary<string,int> counters = new Dictionary<string, int> ();

		public enum Rarity {
			Common,
			Rare,
			Esoteric
		}

		public bool HasCategory(string catName)
		{
			return categories.Any (c => c.name == catName);
		}

		public bool CanRespond (string responseName, ThingInTheWorld tw = null)
		{
			return responses.Any (r => r.name == responseName && r.CanHappen (tw));
		}

		public void Respond (string responseName, ThingInTheWorld tw = null)
		{
			// Uses the same test as CanRespond and runs the first response with this name whose
			// CanHappen passes; if none qualifies, nothing happens.
			var response = responses.Where (r => r.name == responseName && r.CanHappen (tw)).FirstOrDefault ();
			if (response != null) {
				response.Happen (tw, this);
			}
		}
	}
}
