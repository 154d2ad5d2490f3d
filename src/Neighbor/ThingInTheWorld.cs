/*
 * Scene instance of a Thing, holding its own copies of the Thing's flags and counters so that
 * changes stay with each object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Neighbor
{
	public class ThingInTheWorld : MonoBehaviour
	{
		public static ThingInTheWorld selected;

		/// <summary>
		/// Lets an object placed in the scene name its Thing; spawned objects get thing set
		/// directly.
		/// </summary>
		public string thingName;
		public Thing thing;

		[System.NonSerialized]
		public Dictionary<string,bool> flags;
		[System.NonSerialized]
		public Dictionary<string,int> counters;
		[System.NonSerialized]
		public ThingHotspot hotspot;

		void Awake ()
		{
			hotspot = gameObject.GetComponent<ThingHotspot> ();
		}

		void Start ()
		{
			SetupThingData ();
		}

		public void SetupThingData ()
		{
			if (thing == null && !string.IsNullOrEmpty (thingName))
				thing = AllTheThings.main.GetThing (thingName);

			if (thing != null) {
				// These are copies, so edits here never alter the shared Thing.
				flags = new Dictionary<string, bool> (thing.flags);
				counters = new Dictionary<string, int> (thing.counters);
			}
		}
	}
}
