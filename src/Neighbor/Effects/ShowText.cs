/*
 * Shows the node's inner text, captured at load time, wrapped on the title card.
 */
using UnityEngine;
using System.Xml;
namespace Neighbor.Effects {
	public class ShowText : Effect {
		private string text;
		
		public ShowText(XmlNode node) : base() {
			text = node.InnerText;
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			MagicTitleCard.main.ShowTextWrapped(text);
		}
	}
}
