/*
 * Snaps the player-tagged character into its Meditate gesture at once, then queues the meditation
 * blocking script to run after the current title card.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class Meditate : Effect {
		
		public Meditate(XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			CharacterGestures dwellerGestures = GameObject.FindWithTag ("Player").GetComponent<CharacterGestures> ();
			dwellerGestures.Snap ("Meditate");
			
			MagicTitleCard.main.AddAfterCardCallback(TheExperienceOfTime.main.Meditate);
		}
	}
}
