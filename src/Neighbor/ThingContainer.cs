/*
 * Named container whose contents are drawn from its category at Start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Neighbor
{
	public class ThingContainer
	{
		public string name;
		public ThingCategory category;
		public List<Thing> contents;
	}
}
