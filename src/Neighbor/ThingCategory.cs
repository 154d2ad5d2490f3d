/*
 * Named group of things whose verbs and responses are appended to each member thing during
 * parsing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Neighbor
{
	public class ThingCategory
	{
		public string name;
		public List<Verb> verbs = new List<Verb>();
		public List<Response> responses = new List<Response> ();
	}
}
