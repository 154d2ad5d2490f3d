/*
 * Counts switch actions from how far a cord is stretched, using two thresholds. It clicks and
 * fires onSwitch when extension passes 0.035 while the first input holds an object. It plays a
 * release sound once extension drops under 0.02. Each event needs the opposite threshold crossed
 * first, so staying past a threshold fires only once.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FenvaLix {
	public class Schalter : MonoBehaviour {
		public Cord cord;
		private bool readyForOffThreshold = false;
		
		public int switchCount { get; private set; }
		
		public UnityEvent onSwitch = new UnityEvent();
		public SoundDefinition clickSound;
		public SoundDefinition releaseSound;

		private bool readyForOnThreshold = true;

		private float maxThreshold = 0.035f;
		private float minThreshold = 0.02f;


		void Start () {
			
		}

		void FixedUpdate () {
			bool aboveThreshold = cord.normalizedCordExtension > maxThreshold && InputManager.firstInput && InputManager.firstInput.grabbedObj != null;
			bool belowThreshold = cord.normalizedCordExtension < minThreshold;
			
			if (aboveThreshold) {
				readyForOffThreshold = true;
			}
			if (belowThreshold) {
				readyForOnThreshold = true;
			}

			if (aboveThreshold && readyForOnThreshold) {

				readyForOnThreshold = false;
				
				clickSound.Play(gameObject, 1, 1);
				Switch();
			}

			if (belowThreshold && readyForOffThreshold) {
				readyForOffThreshold = false;
				releaseSound.Play(gameObject, 1, 1);
			}
		}

		void Switch () {
			switchCount++;
			onSwitch.Invoke();
		}
	}
}
