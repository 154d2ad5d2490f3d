/*
 * Takes the next gift from AllTheThings, adds it to the dweller's inventory and shows its
 * description on the title card.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class SamGivesGift : Effect {
		
		public SamGivesGift(XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			Thing gift = AllTheThings.main.GetNextSamGift();
			AllTheThings.main.dwellerInventory.Add(gift);
			MagicTitleCard.main.ShowText(gift.description);
		}
	}
}
