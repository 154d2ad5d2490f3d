/*
 * Plays a collision sound whose loudness scales with impact speed, choosing the table, cup or ball
 * sound by what was hit.
 */
using UnityEngine;

namespace FenvaLix {
	public class BallBounce : MonoBehaviour {

		public SoundDefinition tableCollisionSound;
		public SoundDefinition cupCollisionSound;
		public SoundDefinition ballCollisionSound;

		// Use this for initialization
		void Start () {
		
		}


		private void OnCollisionEnter2D(Collision2D c) {

			// Speeds from 0 to 10 map to volume 0 to 1, clamped at both ends; a speed of 5 gives
			// 0.5.
			float volume = Mathf.InverseLerp(0, 10, c.relativeVelocity.magnitude);

			var sound = tableCollisionSound;

			if (c.collider.GetComponent<Cup>()) {
				sound = cupCollisionSound;
			}
			// This check runs after the cup check, so a collider with both components gets the
			// ball sound.
			if (c.collider.GetComponent<BallBounce>()) {
				sound = ballCollisionSound;
			}

			sound.Play(this.gameObject, volume, 1f);

		}

	}
}
