/*
 * Removes one thing from the dweller's inventory. It picks, in order, the thing named in the XML,
 * then the triggering object's thing, then the responding host; with none of these, nothing
 * happens.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class DwellerLoseThing : Effect {
		private Thing thing;
		
		public DwellerLoseThing(XmlNode node) : base() {
			if(node.Attributes["name"] != null) {
				this.thing = AllTheThings.main.GetThing(node.Attributes["name"].Value);
			}
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			if(thing != null) {
				AllTheThings.main.dwellerInventory.Remove(thing);
			} else if(tw != null) {
				AllTheThings.main.dwellerInventory.Remove(tw.thing);
			} else if(host != null) {
				AllTheThings.main.dwellerInventory.Remove(host);
			}
		}
	}
}
