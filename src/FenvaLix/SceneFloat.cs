/*
 * Runs the float round: the Granat is reset by toggling it off and on, and once it is grounded the
 * start sound plays and the handle appears. When it begins boosting, the hidden sprites return and
 * the slider motor drives the platform to its lower limit with a looping sound. After the handle
 * is let go, the handle slider's max and spring target go to 1, and once the Granat falls below y
 * -0.6 it is hidden and the sub-scene ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace FenvaLix {
	public class SceneFloat : MonoBehaviour, ISubSceneEnterHandler {

		public VerletPhysics.VerletSliderJoint handleSlider;
		public SliderJoint2D slider;
		public Granat granat;
		public List<SpriteRenderer> spritesToDisable;
		public CordHandle handle;
		public SoundDefinition platformStartSound;
		public SoundDefinition platformLoopSound;

		#region ISubSceneEnterHandler implementation

		public void OnEnterState() {
			StartCoroutine(Process());
		}

		#endregion

		IEnumerator Process() {
			for (int i = 0; i < spritesToDisable.Count; ++i) {
				spritesToDisable [i].enabled = false;
			}
			handle.SetHidden(true);
			granat.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			granat.gameObject.SetActive(true);
			yield return new WaitUntil(()=>granat.isGrounded);
			yield return new WaitForSeconds(2f);
			GetComponent<StartRoundSound>().Play();
			yield return new WaitForSeconds(2f);
			handle.SetHidden(false);
			yield return new WaitUntil(()=>granat.isBoosting);
			granat.groundedY -= 10f;
			for (int i = 0; i < spritesToDisable.Count; ++i) {
				spritesToDisable [i].enabled = true;
			}
			// A kinematic connected body would not be moved by the joint motor.
			slider.connectedBody.isKinematic = false;
			slider.useMotor = true;

			platformStartSound.Play(gameObject, 1f, 1f);
			SoundInstance loop = platformLoopSound.Play(gameObject, 1f, 1f);

			yield return new WaitUntil(()=>slider.limitState == JointLimitState2D.LowerLimit);
			loop.StopAndDestroy();
			yield return new WaitUntil(()=>!handle.grabbable.isGrabbed);
			granat.enableInput = false;
			handleSlider.max = 1;
			handleSlider.springTargetPos = 1;

			yield return new WaitUntil(()=>granat.transform.position.y < -0.6f);
			granat.gameObject.SetActive(false);
			yield return new WaitForSeconds(2f);
			GetComponentInParent<SubSceneState>().End();

		}
	}
}
