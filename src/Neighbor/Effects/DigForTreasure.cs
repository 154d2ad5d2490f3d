/*
 * About one time in five (Random.value must exceed 0.8), adds a random buried-treasure thing to
 * the dweller's inventory and shows "something is buried here" with its description; otherwise it
 * shows Nothing.
 */
using UnityEngine;
using System.Xml;
using System.Linq;

namespace Neighbor.Effects {
	public class DigForTreasure : Effect {
		
		public DigForTreasure(XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			if(Random.value > 0.8f) {
				var bt = AllTheThings.main.GetThingsForCategory("buried-treasure");
				var t = bt.Shuffle().First();
				AllTheThings.main.dwellerInventory.Add(t);
				MagicTitleCard.main.ShowText(new System.Collections.Generic.List<string> { "something is buried here", t.description });
			} else {
				MagicTitleCard.main.ShowText("Nothing");
			}
		}
		
		private void BuryThing(Thing t) {
			AllTheThings.main.dwellerInventory.Remove(t);
		}
	}
}
