/*
 * Runs the music-pull round: the cord links and handle are shifted up by slider.max and the
 * slider's return speed is zeroed, then a tween lowers its limit to 0.2 below the start. Update
 * fades the table in as the handle is pulled; near the bottom it enables the music, raises the
 * limit and restores the speed, and a pull past 90% sets ending, which the coroutine waits on
 * before sliding nuss off to the left and ending the sub-scene.
 */
using System;
using UnityEngine;
using System.Collections;

namespace FenvaLix {

	public class ScenePullMusic : MonoBehaviour, ISubSceneEnterHandler {

		#region ISubSceneEnterHandler implementation

		public void OnEnterState ()
		{
			StartCoroutine(Progress());
		}

		#endregion

		public MusicCord music;
		public TransformSlider slider;
		public CordHandle handle;
		public Cord cord;
		public GameObject nuss;

		float startSliderMax;
		float startSliderSpeed;

		public SoundDefinition activateMusicSound;

		IEnumerator Progress() {
			startSliderMax = slider.max;
			startSliderSpeed = slider.notGrabbedSpeed;
			for (int i = 0; i < cord.transform.childCount; ++i) {
				cord.transform.GetChild(i).GetComponent<VerletPhysics.VerletBody>().position += Vector2.up * slider.max;
			}
			handle.body.position += Vector2.up * slider.max;
			slider.max = startSliderMax;
			slider.notGrabbedSpeed = 0;

			Table.instance.alpha = 0f;
			yield return new WaitForSeconds(1f);
			GetComponent<StartRoundSound>().Play();
			yield return new WaitForSeconds(2f);
			LeanTween.value(gameObject, slider.max, startSliderMax - 0.2f, 1f).setOnUpdate((float value)=>{slider.max = value;}).setEase(LeanTweenType.easeInOutCubic);
			yield return new WaitUntil(()=>ending);
			float moveTime = 2.5f;
			Vector3 p = Vector3.left * Game.mainCamera.aspect * Game.mainCamera.orthographicSize * 1.6f;
			LeanTween.move(nuss, p, moveTime).setEase(LeanTweenType.easeInOutCubic);
			yield return new WaitForSeconds(moveTime);
			GetComponentInParent<SubSceneState>().End();
		}

		bool ending;
		void Update() {
			if (!music.musicEnabled) {
				// Alpha is the inverse of the pull, e.g. normalized position 0.3 gives alpha 0.7;
				// below 0.05 counts as fully pulled.
				Table.instance.alpha = 1 - slider.GetNormalizedSliderPos();
				if (slider.GetNormalizedSliderPos() < 0.05f) {
					slider.notGrabbedSpeed = startSliderSpeed;
					music.musicEnabled = true;
					slider.max = startSliderMax + 0.1f;
					activateMusicSound.Play(handle.gameObject, 1f, 1f);
				}
			} else {
				Table.instance.alpha = 1;
				if (!ending && slider.GetNormalizedSliderPos() > 0.9f) {
					music.gameObject.SetActive(false);
					ending = true;
				}
			}
		}

	}
}
