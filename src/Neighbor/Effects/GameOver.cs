/*
 * Defers the game-over blocking script until the current title card finishes, by registering it as
 * an after-card callback.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class GameOver : Effect {
		
		public GameOver(XmlNode node) : base() { }
		
		public override void Do(ThingInTheWorld tw = null) {
			MagicTitleCard.main.AddAfterCardCallback(TheExperienceOfTime.main.DoGameOverBlocking);
		}
	}
}
