/*
 * Pushes the rolling object to the right while the listed strings vibrate, using their average
 * normalized amplitude as throttle. Only strings that are active and whose handle body is not
 * position-fixed count; with none, nothing moves. Velocity is integrated by hand with exponential
 * drag. When the object falls behind the left limit from GetMinPos, it is put back there and loses
 * any leftward velocity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix {
	public class SaiteReaction : MonoBehaviour {
		public GameObject shadowObj;
		private bool wasActivated;
		private RollingObject _rollingObj;
		public RollingObject rollingObj {
			get {
				if (!_rollingObj) {
					_rollingObj = GetComponent<RollingObject>();
				}
				return _rollingObj;
			}
		}

		public List<Saite> strings;
		public float drag;
		public float forceMultiplier = 10f;
		public GameObject spriteObj;
		
		private Vector3 velocity = Vector3.zero;
		void OnEnable () {
			spriteObj.SetActive(true);
		}

		void OnDisable () {
			spriteObj.SetActive(false);
		}

		void FixedUpdate () {
			float normalizedAmplitude = 0;
			int activeStrings = 0;
			for (int i = 0; i < strings.Count; i++) {
				if (!strings[i].gameObject.activeInHierarchy) {
					continue;
				}
				if (strings[i].handle.grabbable.body.isPositionFixed) {
					continue;
				}
				activeStrings++;
				normalizedAmplitude += strings[i].normalizedAmplitude;
			}

			if (activeStrings > 0) {
				normalizedAmplitude /= activeStrings;
			
				
				Vector3 force = Vector3.zero;
				// Average amplitude of 0.15 or less gives no push and 0.3 or more gives full push;
				// 0.225 gives t 0.5.
				float t = Mathf.Lerp(0, 1, Mathf.InverseLerp(0.15f, 0.3f, normalizedAmplitude));
				if (t > 0) {
					wasActivated = true;
				}
				
				var minPos = rollingObj.GetMinPos();
				if (wasActivated) {
					// Once any push has happened, an object within 0.15 of the left limit gets
					// full push.
					if (Mathf.Abs(minPos - rollingObj.transform.position.x) < 0.15f) {
						t = 1;
					}	
				}
				
				force.x = t * forceMultiplier;
				
				velocity += force * Time.deltaTime;
				
				// Drag scales velocity by e^(-drag·dt) each step; with drag 1, one second leaves
				// about 37%.
				velocity *= Mathf.Exp(-Time.deltaTime * drag);

				if (transform.position.x < minPos) {
					transform.position = new Vector3(
						minPos,
						transform.position.y,
						transform.position.z
					);
					velocity.x = Mathf.Max(0, velocity.x);
				}
				transform.position += velocity * Time.deltaTime;
			}
		}
	}
}
