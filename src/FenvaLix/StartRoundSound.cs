/*
 * Plays its sound on this object, passing 1 for both volume and pitch, when Play is called.
 */
using UnityEngine;

namespace FenvaLix {
	public class StartRoundSound : MonoBehaviour {
		public SoundDefinition soundDef;

		public void Play () {
			soundDef.Play(gameObject, 1, 1);
		}
	}
}
