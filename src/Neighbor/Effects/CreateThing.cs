/*
 * Spawns either one named thing or a random thing from a category, both resolved when the XML is
 * loaded. It places the thing at the triggering object's position or at the crater crystal. A name
 * takes precedence over a category, and a node with neither throws at load time.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class CreateThing : Effect {
		/// <summary>
		/// Defaults to OldThing, the first enum member, when the position attribute is absent or
		/// holds any other value; Do still falls back to the crystal when tw is null.
		/// </summary>
		private ThingPosition pos;
		private Thing thing;
		private ThingCategory category;
		
		enum ThingPosition {
			OldThing,
			Crystal
		};
		
		public CreateThing(XmlNode node) : base() {
			if(node.Attributes["name"] != null) {
				this.thing = AllTheThings.main.GetThing(node.Attributes["name"].Value);
			} else if(node.Attributes["category"] != null) {
				this.category = AllTheThings.main.GetCategory(node.Attributes["category"].Value);
			} else {
				throw new System.Exception("<createThing> must specify either name or category");
			}
			
			if(node.Attributes["position"] != null) {
				if(node.Attributes["position"].Value == "crystal") {
					pos = ThingPosition.Crystal;
				} else if(node.Attributes["position"].Value == "thing") {
					pos = ThingPosition.OldThing;
				}
			}
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			Vector3 pos;
			if(this.pos == ThingPosition.OldThing && tw != null) {
				pos = tw.transform.position;
			} else {
				pos = CraterCrystal.main.transform.position;
			}
			
			if(thing != null) {
				AllTheThings.main.SpawnThing(thing, pos);
			} else {
				AllTheThings.main.SpawnThingFromCategory(category, pos);
			}
		}
	}
}
