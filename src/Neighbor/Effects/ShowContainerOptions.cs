/*
 * Lists the contents of a named container as title-card options. Choosing one moves that thing
 * into the dweller's inventory and removes it from the container. An empty container only shows
 * "Nothing here".
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class ShowContainerOptions : Effect {
		public string name;
		
		public ShowContainerOptions(System.Xml.XmlNode node) : base() {
			this.name = node.Attributes["name"].Value;
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			ThingContainer container = AllTheThings.main.GetContainer(name);
			
			if(container.contents.Count == 0) {
				MagicTitleCard.main.ShowText("Nothing here");
			} else {
				System.Collections.Generic.List<OptionEntry> optionEntries = new System.Collections.Generic.List<OptionEntry>();
				
				for(int i = 0; i < container.contents.Count; i++) {
					// Declaring the variable inside the loop gives each lambda its own thing
					// instead of one shared index.
					var thing = container.contents[i];
					optionEntries.Add(new OptionEntry{ text = thing.description, action = () => TakeThing(thing) });
				}
				
				MagicTitleCard.main.ShowOptions(optionEntries, true, 0);
			}
		}
		
		private void TakeThing(Thing t) {
			AllTheThings.main.dwellerInventory.Add(t);
			AllTheThings.main.GetContainer(name).contents.Remove(t);
		}
	}
}
