/*
 * Shows the next entry of the named random text set on the title card, wrapped, and looks the set
 * up again on each run.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class ShowRandomText : Effect {
		private string name;
		
		public ShowRandomText(XmlNode node) : base() {
			name = node.Attributes["name"].Value;
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			MagicTitleCard.main.ShowTextWrapped(AllTheThings.main.randomTextSets[name].Next());
		}
	}
}
