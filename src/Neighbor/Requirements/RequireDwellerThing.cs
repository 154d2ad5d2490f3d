/*
 * Passes when the dweller holds the named thing or, failing a name, any thing from the named
 * category, as AllTheThings reports it. A name wins over a category when both are given.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Requirements {
	public class RequireDwellerThing : Requirement {
		private Thing thing;
		private ThingCategory thingCategory;
		
		public RequireDwellerThing(XmlNode node) : base() {
			if(node.Attributes["name"] != null) {
				this.thing = AllTheThings.main.GetThing(node.Attributes["name"].Value);
			} else if(node.Attributes["category"] != null) {
				this.thingCategory = AllTheThings.main.GetCategory(node.Attributes["category"].Value);
			}
		}
		
		public override bool Pass(ThingInTheWorld tw = null) {
			if(thing != null) {
				return AllTheThings.main.dwellerInventory.Contains(thing);
			} else {
				return AllTheThings.main.DwellerHasThingsInCategory(thingCategory);
			}
		}
	}
}
