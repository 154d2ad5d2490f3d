/*
 * Spawns a random marker at the crater crystal and switches it off. The grave-markers category is
 * used when the type attribute is exactly "grave", and treasure-markers otherwise.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class CreateBurialMarker : Effect {
		private bool isGrave;
		
		public CreateBurialMarker(XmlNode node) : base() {
			if(node.Attributes["type"].Value == "grave") {
				isGrave = true;
			} else {
				isGrave = false;
			}
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			Vector3 pos = CraterCrystal.main.transform.position;
			ThingInTheWorld turd = AllTheThings.main.SpawnThingFromCategory(isGrave ? "grave-markers" : "treasure-markers", pos);
			//So the thing doesn't do anything
			turd.enabled = false;
			// Disabling one component leaves the others on the object running, so the hotspot is
			// switched off separately.
			turd.hotspot.enabled = false;
			
		}
	}
}
