/*
 * Offers each dweller inventory item, in shuffled order, as a title-card option. Choosing one
 * removes it from the inventory and hands it to the Transmogrifier as the offering.
 */
using UnityEngine;
using System.Xml;
using System.Linq;

namespace Neighbor.Effects {
	public class ShowOfferingOptions : Effect {
		
		public ShowOfferingOptions(System.Xml.XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			var things = AllTheThings.main.dwellerInventory.Shuffle();
			
			// With an empty inventory, no options are built and only a short message is shown.
			if(things.Count == 0) {
				MagicTitleCard.main.ShowText("nothing to offer");
			} else {
				System.Collections.Generic.List<OptionEntry> optionEntries = new System.Collections.Generic.List<OptionEntry>();
				
				for(int i = 0; i < things.Count; i++) {
					var thing = things[i];
					optionEntries.Add(new OptionEntry{ text = thing.description, action = () => LeaveOffering(thing) });
				}
				
				MagicTitleCard.main.ShowOptions(optionEntries, true, 0);
			}
		}
		
		private void LeaveOffering(Thing t) {
			AllTheThings.main.dwellerInventory.Remove(t);
			Transmogrifier.main.SetOffering(t);
		}
	}
}
