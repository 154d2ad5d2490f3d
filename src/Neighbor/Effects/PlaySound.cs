/*
 * Plays a sound cue through TwentyFourHourDJ, using the name attribute read when the XML was
 * loaded.
 */
using UnityEngine;
using System.Xml;

namespace Neighbor.Effects {
	public class PlaySound : Effect {
		private string soundName;
		
		public PlaySound(XmlNode node) : base() {
			soundName = node.Attributes["name"].Value;
		}
		
		public override void Do(ThingInTheWorld tw = null) {
			TwentyFourHourDJ.main.PlaySoundCue(soundName);
		}
	}
}
