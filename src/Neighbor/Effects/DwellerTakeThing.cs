/*
 * Adds a thing to the dweller's inventory and, when showDescription is exactly "true", shows its
 * description on the title card. The thing is the one named in the XML, otherwise a random pick
 * from the XML category, otherwise the triggering object's thing. In that last case the triggering
 * object is destroyed in the world.
 */
using UnityEngine;
using System.Xml;
using System.Linq;

namespace Neighbor.Effects {
	public class DwellerTakeThing : Effect {
		private Thing thing;
		private ThingCategory category;
		private bool showDescription;
		
		public DwellerTakeThing(XmlNode node) : base() {
			if(node.Attributes["name"] != null) {
				this.thing = AllTheThings.main.GetThing(node.Attributes["name"].Value);
			}
			if(node.Attributes["category"] != null) {
				this.category = AllTheThings.main.GetCategory(node.Attributes["category"].Value);
			}
			if(node.Attributes["showDescription"] != null && node.Attributes["showDescription"].Value == "true") {
				showDescription = true;
			}
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			string description = string.Empty;
			
			// This branch is only reached when the XML gave neither a name nor a category.
			if(thing == null && category == null && tw != null) {
				description = tw.thing.description;
				AllTheThings.main.dwellerInventory.Add(tw.thing);
				GameObject.Destroy(tw.gameObject);
			} else if(thing == null && category != null) {
				Thing t = AllTheThings.main.RandomThingsFromCategory(category, 1).First();
				description = t.description;
				AllTheThings.main.dwellerInventory.Add(t);
			} else {
				description = thing.description;
				AllTheThings.main.dwellerInventory.Add(thing);
			}
			
			if(showDescription) {
				MagicTitleCard.main.ShowText(description);
			}
		}
	}
}
