/*
 * Offers each dweller inventory item, shuffled, as a title-card option. Choosing one moves it from
 * the inventory into the treasures list, shows the next store-treasure text and adds one to the
 * treasures-stored counter.
 */
using UnityEngine;
using System.Xml;
using System.Linq;

namespace Neighbor.Effects {
	public class ShowTrunkOptions : Effect {
		
		public ShowTrunkOptions(System.Xml.XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			var things = AllTheThings.main.dwellerInventory.Shuffle();
			
			if(things.Count == 0) {
				MagicTitleCard.main.ShowText("nothing on hand");
			} else {
				System.Collections.Generic.List<OptionEntry> optionEntries = new System.Collections.Generic.List<OptionEntry>();
				
				for(int i = 0; i < things.Count; i++) {
					var thing = things[i];
					optionEntries.Add(new OptionEntry{ text = thing.description, action = () => StoreTreasure(thing) });
				}
				
				MagicTitleCard.main.ShowOptions(optionEntries, true, 0);
			}
		}
		
		/// <summary>
		/// Treasures stored here later appear alongside the inventory in the show-something
		/// options.
		/// </summary>
		private void StoreTreasure(Thing t) {
			AllTheThings.main.dwellerInventory.Remove(t);
			AllTheThings.main.treasures.Add(t);
			MagicTitleCard.main.ShowText(AllTheThings.main.randomTextSets["store-treasure"].Next());
			AllTheThings.main.counters["treasures-stored"]++;
		}
	}
}
