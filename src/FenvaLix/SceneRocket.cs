/*
 * Runs the rocket finale: platform and rocket start one slider travel lower and the motor lifts
 * them to the upper limit before the handles appear. Firing both thrusters past half launches the
 * rocket; above y 1 the table is swapped for the space set and MoveCamera follows the rocket while
 * slowing the nebula. Past minFadePos the ending text fades in, then a press fades in endFade,
 * stops the launch sounds and ends the state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace FenvaLix {
	public class SceneRocket : MonoBehaviour, ISubSceneEnterHandler, ISubSceneExitHandler {

		public Move nebula;
		public GameObject tasse;
		public SpriteRenderer rocketShadow;
		public SpriteRenderer burn;
		public CanvasGroup endFade;
		public CanvasGroup fine;
		public GameObject tableObjects, spaceObjects;
		public SliderJoint2D slider;
		public Rigidbody2D platform;
		public Rocket rocket;
		public List<CordHandle> handles;
		public List<SpriteRenderer> spritesToDisable;
		public SoundDefinition rocketStartMusicSound, rocketStartSound, rocketStartTableFeedbackSound, platformStartSound, platformStopSound, platformLoopSound;
		private SoundInstance platformLoopSoundInstance;

		#region ISubSceneEnterHandler implementation

		public void OnEnterState() {

			StartCoroutine(StartSequence());
		}

		#endregion

		#region ISubSceneExitHandler implementation

		public void OnExitState () {
			if (platformLoopSoundInstance) {
				platformLoopSoundInstance.StopAndDestroy();
			}
		}

		#endregion

		IEnumerator StartSequence() {
			rocket.spaceSpriteObj.SetActive(false);
			burn.gameObject.SetActive(false);
			endFade.gameObject.SetActive(false);
			fine.gameObject.SetActive(false);
			spaceObjects.SetActive (false);
			slider.useMotor = false;
			// Both start lower by the slider's travel, e.g. limits 0 to 2 give 2 units, so the
			// motor has the full range to lift them.
			Vector3 offset = Vector3.down * (slider.limits.max - slider.limits.min);
			platform.transform.position += offset;
			rocket.transform.position += offset;
			for (int i = 0; i < handles.Count; ++i) {
				handles[i].SetHidden (true);
			}

			yield return new WaitForSeconds(2f);
			slider.useMotor = true;
			platformStartSound.PlayFollowing(platform.gameObject, 1f, 1f);
			platformLoopSoundInstance = platformLoopSound.PlayFollowing(platform.gameObject, 1f, 1f);
			
			yield return new WaitUntil(()=>slider.limitState == JointLimitState2D.UpperLimit);
			platformLoopSoundInstance.StopAndDestroy();
			platformStopSound.PlayFollowing(platform.gameObject, 1f, 1f);
			

			for (int i = 0; i < spritesToDisable.Count; ++i) {
				spritesToDisable [i].enabled = false;
			}
			yield return new WaitForSeconds(2f);
			GetComponent<StartRoundSound>().Play();
			yield return new WaitForSeconds(2f);
			for (int i = 0; i < handles.Count; ++i) {
				handles[i].SetHidden (false);
			}

			// In the editor holding A skips the launch; otherwise both thrusters must be more than
			// half active at once.
			yield return new WaitUntil(()=>(Application.isEditor && Input.GetKey(KeyCode.A)) || (rocket.leftThruster.normalizedActivation > 0.5f && rocket.rightThruster.normalizedActivation > 0.5f ));
			Game.mainCamera.GetComponent<PerlinNoisePos>().enabled = true;

			rocket.started = true;
			rocket.GetComponentInChildren<PerlinNoisePos>().enabled = true;
			burn.gameObject.SetActive(true);
			Color colr = burn.color;
			colr.a = 0;
			burn.color = colr;
			// Over five seconds the burn fades in while the rocket shadow fades out by the same
			// amount, so their alphas sum to 1 during the tween.
			LeanTween.value(burn.gameObject, 0f, 1f, 5f).setOnUpdate((float obj)=> {
				Color col = burn.color;
				col.a = obj;
				burn.color = col;

				Color col2 = rocketShadow.color;
				col2.a = 1 - obj;
				rocketShadow.color = col2;
			}).setEase(LeanTweenType.easeInOutCubic);
			SoundInstance rocketStartSoundInstance = rocketStartSound.Play(rocket.gameObject, 1f, 1f);
			SoundInstance rocketStartMusicSoundInstance = rocketStartMusicSound.Play(gameObject, 1f, 1f);

			yield return new WaitUntil(()=>rocket.gameObject.transform.position.y > 1f);
			rocket.leftThruster.enabled = false;
			rocket.rightThruster.enabled = false;
			rocket.startSpriteObj.SetActive(false);
			rocket.spaceSpriteObj.SetActive(true);
			spaceObjects.SetActive (true);
			Table.instance.alpha = 0f;
			Table.instance.blackFade.enabled = false;
			tableObjects.SetActive(false);
			spaceObjects.SetActive (true);

			// Zooms out to twice the view height, stops the shake, adds upward thrust, and pins
			// the rocket upright at x 0 with x frozen so it climbs straight.
			Game.mainCamera.orthographicSize *= 2;
			Game.mainCamera.GetComponent<PerlinNoisePos>().enabled = false;
			rocket.GetComponent<ConstantForce2D>().force += Vector2.up * 2f;
			rocket.transform.position = new Vector3 (0, rocket.transform.position.y, rocket.transform.position.z);
			rocket.transform.rotation = Quaternion.identity;
			rocket.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
			// The rig centre sits 1.5 half-heights above the rocket, so it starts half a
			// half-height under the bottom edge and climbs into view.
			Game.mainCamera.transform.parent.position = new Vector3 (rocket.transform.position.x, rocket.transform.position.y + Game.mainCamera.orthographicSize * 1.5f, Game.mainCamera.transform.parent.position.z);

			fine.gameObject.SetActive(true);
			fine.alpha = 0;
			StartCoroutine(MoveCamera());
			// minFadePos is also where MoveCamera starts easing off, so the text fades in as the
			// camera slows.
			yield return new WaitWhile(()=>rocket.transform.position.y < minFadePos);
			yield return new WaitForSeconds(1f);
			float fineFadeTime = 3;
			LeanTween.value(gameObject, 0, 1, fineFadeTime).setOnUpdate((float obj)=>{fine.alpha = obj;}).setEase(LeanTweenType.easeInOutCubic);
			
			yield return new WaitForSeconds(fineFadeTime + 1);
			// The text stays fully shown for a second before any press can start the end fade.
			yield return new WaitUntil(()=>InputManager.IsPressed);


			endFade.gameObject.SetActive(true);
			endFade.alpha = 0;
			float fadeTime = 3;
			LeanTween.value(endFade.gameObject, 0, 1, fadeTime).setOnUpdate((float obj)=>{endFade.alpha = obj;}).setEase(LeanTweenType.easeInOutCubic);
			if (rocketStartMusicSoundInstance) {
				rocketStartMusicSoundInstance.StopAndDestroy();
			}
			if (rocketStartSoundInstance) {
				rocketStartSoundInstance.StopAndDestroy();
			}
			yield return new WaitForSeconds(fadeTime);
			GetComponent<SubSceneState>().End();
		}

		/// <summary>
		/// Between these rocket heights MoveCamera blends nebula speed and camera follow down to
		/// zero.
		/// </summary>
		private float minFadePos = 6.6f;
		private float maxFadePos = 7.6f;
		IEnumerator MoveCamera() {
			float maxSpeed = 0.35f;
			Vector3 startSpeed = nebula.speed;
			while (true) {
				// E.g. rocket y 7.1 gives 0.5, so the nebula moves at half its start speed and the
				// follow factor is 0.175; heights outside the range clamp to 0 or 1.
				float speedLerp = Mathf.InverseLerp(minFadePos, maxFadePos, rocket.transform.position.y);//invLerp
				nebula.speed = Vector3.Lerp(startSpeed, Vector3.zero, speedLerp);	

				float speed = Mathf.Lerp(maxSpeed, 0, speedLerp);
				// The camera climbs at the follow factor times the rocket's vertical velocity,
				// e.g. 35% of it below minFadePos, so the rocket gains on the view.
				Game.mainCamera.transform.parent.position += Vector3.up * Time.deltaTime * rocket.GetComponent<Rigidbody2D>().velocity.y * speed;
				yield return 0;
			}
		}
	}
}
