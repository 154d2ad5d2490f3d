/*
 * Builds title-card options from things that can give a named response, drawn from the dweller's
 * inventory or from every known thing. Choosing an option runs that response on the chosen thing.
 * When no thing qualifies, the emptyStateText from the XML is shown instead.
 */
using UnityEngine;
using System.Xml;
using System.Linq;

namespace Neighbor.Effects {
	public class ShowRandomResponseOptions : Effect {
		private string responseName;
		private string emptyStateText;
		private bool inventoryOnly;
		
		public ShowRandomResponseOptions(XmlNode node) : base() {
			this.responseName = node.Attributes["name"].Value;
			this.emptyStateText = node.Attributes["emptyStateText"].Value;
			// A missing inventoryOnly attribute defaults to true; only an explicit value other
			// than "true" widens the search to all things.
			this.inventoryOnly = node.Attributes["inventoryOnly"] == null || node.Attributes["inventoryOnly"].Value == "true";
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			System.Collections.Generic.List<Thing> things;
			if(inventoryOnly) {
				things = AllTheThings.main.dwellerInventory.Where(t => t.CanRespond(responseName, null)).ToList();
			} else {
				things = AllTheThings.main.things.Where(t => t.CanRespond(responseName, null)).ToList();
			}
			// Shuffling happens before duplicates are filtered.
			things = things.Shuffle();
			
			if(things.Count == 0) {
				MagicTitleCard.main.ShowText(emptyStateText);
			} else {
				System.Collections.Generic.List<OptionEntry> optionEntries = new System.Collections.Generic.List<OptionEntry>();
				for(int i = 0; i < things.Count; i++) {
					var thing = things[i];
					
					//Don't add the same description twice
					if(optionEntries.Any(oe => oe.text == thing.description)) {
						// Because the list is already shuffled, which of several same-description
						// things keeps its option varies from run to run.
						continue;
					}
					
					optionEntries.Add(new OptionEntry{ text = thing.description, action = () => thing.Respond(responseName, null) });
				}
				
				MagicTitleCard.main.ShowOptions(optionEntries, true, 0);
			}
		}
	}
}
