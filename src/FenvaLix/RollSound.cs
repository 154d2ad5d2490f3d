/*
 * Plays a following sound for as long as the component is enabled, scaled by how fast the body
 * slides along what it touches. Contact stay sets the target volume, Update eases volume toward it
 * with pitch copied from volume, and contact exit silences everything at once.
 */
using UnityEngine.EventSystems;

using UnityEngine;

namespace FenvaLix {
	public class RollSound : MonoBehaviour {
		private Rigidbody2D _rb2d;
		public Rigidbody2D rb2d {
			get {
				if (!_rb2d) {
					_rb2d = GetComponent<Rigidbody2D>();
				}
				return _rb2d;
			}
		}
		
		public SoundDefinition soundDefinition;

		private SoundInstance soundInstance;
		private float targetVolume;
		
		void OnEnable() {
			soundInstance = soundDefinition.PlayFollowing(gameObject, 0, 1);
		}
		void OnDisable() {
			if (soundInstance) {
				soundInstance.StopAndDestroy();
			}
		}

		void Update () {
			if (!soundInstance) {
				return;
			}

			soundInstance.normalizedVolume = Mathf.Lerp(soundInstance.normalizedVolume, targetVolume, Time.deltaTime * 10);
			soundInstance.normalizedPitch = soundInstance.normalizedVolume;
		}

		void OnCollisionExit2D (Collision2D c) {
			if (!soundInstance) {
				return;
			}			
			soundInstance.normalizedVolume = 0;
			soundInstance.normalizedPitch = 0;
			targetVolume = 0;
		}

		void OnCollisionStay2D (Collision2D c) {
			// Crossing the contact normal with the z axis gives the surface tangent, so only
			// motion along the surface counts; a speed of 0.2 maps to target 0.5.
			Vector3 dir = Vector3.Cross(c.contacts[0].normal, Vector3.forward);
			float v = Vector3.Project(rb2d.velocity, dir).magnitude;
			targetVolume = Mathf.InverseLerp(0.1f, 0.3f, v);
		}
	}
}
