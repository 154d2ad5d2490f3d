/*
 * Lists the dweller's inventory together with the stored treasures, shuffled, as title-card
 * options. Choosing an item fires that item's show-final-thing response when it can give one.
 * Otherwise the thing named sam gives that response instead, with or without the chosen item.
 */
using UnityEngine;
using System.Linq;
using System.Xml;

namespace Neighbor.Effects {
	public class ShowSamSomething : Effect {
		
		public ShowSamSomething(System.Xml.XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			// Copying into a new list keeps AddRange from putting treasures into the inventory
			// itself.
			var things = new System.Collections.Generic.List<Thing>(AllTheThings.main.dwellerInventory);
			things.AddRange(AllTheThings.main.treasures);
			things = things.Shuffle();
			
			if(things.Count == 0) {
				MagicTitleCard.main.ShowText("never mind");
			} else {
				System.Collections.Generic.List<OptionEntry> optionEntries = new System.Collections.Generic.List<OptionEntry>();
				
				for(int i = 0; i < things.Count; i++) {
					var thing = things[i];
					optionEntries.Add(new OptionEntry{ text = thing.description, action = () => ShowSam(thing) });
				}
				
				MagicTitleCard.main.ShowOptions(optionEntries, true, 0);
			}
		}
		
		private void ShowSam(Thing t) {
			if(t.CanRespond("show-final-thing", null)) {
				t.Respond("show-final-thing", null);
			} else {
				var sam = AllTheThings.main.GetThing("sam");
				sam.Respond("show-final-thing", null);
			}
		}
	}
}
