/*
 * Runs the string round: each SaiteReaction is shown in turn with its string's handle, advancing
 * once its x passes rollingObj.GetMaxPos(). Handles are then dropped last to first, and the first
 * string's handle gets ThrowBallBackIn; once it leaves through the top, the camera jumps up and
 * the ball is relaunched from below in slow motion until it falls back out. Update fires a hint
 * ball whenever the player has been idle.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace FenvaLix {

	public class SceneSaite : MonoBehaviour, ISubSceneEnterHandler {

		public List<Saite> strings = new List<Saite>();
		public List<SaiteReaction> reactionObjs = new List<SaiteReaction>();
		public Rigidbody2D hintBall;
		public Transform hintStart;
		bool isHintPlaying;

		public SoundDefinition slowmoSound;
		public SoundDefinition dropHandleSound;
		public SoundDefinition switchSound1;
		public SoundDefinition switchSound2;

		#region ISubSceneEnterHandler implementation
		
		public void OnEnterState ()
		{
			// Counting idle time from entry keeps a hint from firing as soon as the round starts.
			lastPlayInput = Time.time;
			lastGrabInput = Time.time;
			enableHint = true;
			StartCoroutine(Progress());
		}

		float lastPlayInput = 0;
		float lastGrabInput = 0;
		float hintWaitTime = 16f;
		float grabWaitTime = 4f;
		bool enableHint;
		void Update() {
			if (enableHint) {
				bool grabbed = false;
				for (int i = 0; i < strings.Count; ++i) {
					// Dropped handles can be destroyed, so missing ones are skipped.
					if (!strings [i].handle) {
						continue;
					}
					grabbed |= strings [i].handle.grabbable.isGrabbed;
				}
				if (grabbed) {
					lastGrabInput = Time.time;
				}
				for (int i = 0; i < strings.Count; ++i) {
					lastPlayInput = Mathf.Max(lastPlayInput, strings[i].lastInputTime);
				}
				// A hint needs 16 s since the last string input or hint and 4 s since any grab,
				// with nothing held now.
				if (!isHintPlaying && !grabbed && Time.time > lastPlayInput + hintWaitTime && Time.time > lastGrabInput + grabWaitTime) {
					StartCoroutine(Hint());
				}
				if (Input.GetKeyDown(KeyCode.H)) {
					StartCoroutine(Hint());
				}
			}
			if (!InputManager.IsPressed) {
				InputManager.instance.ignorePressedGrab = false;
			}
		}

		#endregion

		IEnumerator Hint() {
			// The H key can start this while one plays, so a second call exits here.
			if (isHintPlaying) {
				yield break;
			}
			isHintPlaying = true;
			hintBall.gameObject.SetActive(true);
			hintBall.transform.position = hintStart.position;
			hintBall.transform.rotation = hintStart.rotation;
			hintBall.velocity = hintStart.right * 4.5f;
			// Resetting lastPlayInput makes the next automatic hint wait another full 16 s.
			lastPlayInput = Time.time;
			yield return new WaitForSeconds(1);
			hintBall.gameObject.SetActive(false);
			isHintPlaying = false;
		}

		bool GetDebugSkip() {
			return Application.isEditor && Input.GetKeyDown(KeyCode.A);
		}
		IEnumerator Progress() {
			hintBall.gameObject.SetActive(false);
			for (int i = 0; i < strings.Count; ++i) {
				strings[i].handle.SetHidden (true);
			}
			for (int i = 0; i < reactionObjs.Count; ++i) {
				reactionObjs[i].gameObject.SetActive (false);
				reactionObjs[i].shadowObj.SetActive (false);
			}
			Table.instance.alpha = 1f;
			yield return new WaitForSeconds(1f);
			GetComponent<StartRoundSound>().Play();
			yield return new WaitForSeconds(2f);
			int finishCount = 0;
			while (finishCount < reactionObjs.Count) {
				reactionObjs[finishCount].gameObject.SetActive (true);
				reactionObjs[finishCount].shadowObj.SetActive (true);
				reactionObjs[finishCount].transform.position = new Vector3(reactionObjs[finishCount].rollingObj.GetMinPos(), reactionObjs[finishCount].transform.position.y, reactionObjs[finishCount].transform.position.z);
				strings[finishCount].handle.SetHidden (false);
				

				// The lambda reads finishCount live, which holds up because it only changes after
				// the wait.
				yield return new WaitUntil(()=>reactionObjs[finishCount].transform.position.x > reactionObjs[finishCount].rollingObj.GetMaxPos() || GetDebugSkip());
				reactionObjs[finishCount].gameObject.SetActive (false);
				reactionObjs[finishCount].shadowObj.SetActive (false);
				finishCount++;
				// Waits a frame so the same A press is not also seen by the next wait.
				if (GetDebugSkip()) {
					yield return 0;
				}
			}
			enableHint = false;
			// Strings are dropped from the last down; index 0 is dropped too but the loop breaks
			// without waiting, so its handle becomes the finale ball.
			int stringsReleased = strings.Count - 1;
			while (stringsReleased >= 0) {
				Switch(strings[stringsReleased]);
				if (stringsReleased == 0) {
					break;
				}
				yield return new WaitWhile(()=>strings[stringsReleased].handle != null);
				stringsReleased--;
			}
			GameObject lastBall = strings[stringsReleased].handle.gameObject;
			lastBall.AddComponent<ThrowBallBackIn>();
			yield return new WaitWhile(()=> !IsOutOnTop(lastBall));
			// One full view height plus the ball's diameter, so the view moves past where the ball
			// left.
			Vector3 cameraUpOffset = Vector3.up * (Game.mainCamera.orthographicSize * 2 + lastBall.GetComponent<CircleCollider2D>().radius * 2);
			Game.mainCamera.transform.parent.position += cameraUpOffset;
			for (int i = 0; i < strings.Count; ++i) {
				strings[i].cord.gameObject.SetActive(false);
			}
			Vector3 v = lastBall.GetComponent<Rigidbody2D>().velocity;
			v.y = 4.5f;
			// Horizontal drift is capped at 0.2 keeping its sign, e.g. -0.5 becomes -0.2 and 0.1
			// stays.
			v.x = Mathf.Sign(v.x) * Mathf.Min(0.2f, Mathf.Abs(v.x));
			lastBall.GetComponent<Grabbable>().enabled = false;
			lastBall.GetComponent<Rigidbody2D>().velocity = v;
			// Puts the ball at x 0 with its top on the lifted view's bottom edge, so it rises in
			// from below.
			lastBall.transform.position = new Vector3(0, Game.mainCamera.ViewportToWorldPoint(Vector3.zero).y - lastBall.GetComponent<CircleCollider2D>().radius, lastBall.transform.position.z);
			Time.timeScale = 0.2f;
			SoundInstance slowmo = slowmoSound.Play(gameObject, 1f, 1f);
			
			// IsInFromTop is true once the ball's top is under the view's bottom edge, i.e. it has
			// risen and fallen back out.
			yield return new WaitWhile(()=>!IsInFromTop(lastBall));
			Game.mainCamera.transform.parent.position -= cameraUpOffset;
			Time.timeScale = 1f;
			slowmo.StopAndDestroy();
			GetComponentInParent<SubSceneState>().End();
		}

		void Switch(Saite saite) {
			saite.enabled = false;
			// The handle ball leaves verlet for Rigidbody2D with its velocity carried over and
			// becomes solid, and the body it hangs from is pushed randomly left or right.
			saite.handle.grabbable.GetComponent<VerletRigidbodySwitch>().Switch(false);
			saite.handle.grabbable.GetComponent<CircleCollider2D>().isTrigger = false;
			saite.handle.GetComponent<VerletPhysics.VerletJoint>().connectedBody.AddForce((UnityEngine.Random.value > 0.5f ? Vector3.right : Vector3.left) * 100f);

			saite.cord.cordStart.GetComponent<TransformSlider>().notGrabbedSpeed = 0.5f;
			saite.cord.cordStart.GetComponent<TransformSlider>().max = 5;

			var dJoint = saite.cordAttachment.GetComponent<VerletPhysics.VerletDistanceJoint>();
			dJoint.connectedBody = saite.cord.cordEnd.GetComponent<VerletPhysics.VerletBody>();
			dJoint.connectedAnchor = Vector2.zero;
			dJoint.maxDistance = Vector3.Distance(dJoint.connectedBody.transform.position, dJoint.transform.position);
			saite.handle.gameObject.AddComponent<DeleteIfOffscreen>();
			dropHandleSound.Play(saite.handle.gameObject, 1f, 1f);
		}

		bool IsInFromTop(GameObject obj) {
			Vector3 viewportPos = Game.mainCamera.WorldToViewportPoint(obj.transform.position + Vector3.up * obj.GetComponent<CircleCollider2D>().radius);
			return viewportPos.y < 0;
		}

		bool IsOutOnTop(GameObject obj) {
			Vector3 viewportPos = Game.mainCamera.WorldToViewportPoint(obj.transform.position + Vector3.down * obj.GetComponent<CircleCollider2D>().radius);
			// The ball only counts as out on top when its bottom has passed the top edge within
			// the view's width.
			return viewportPos.y > 1 && viewportPos.x > 0 && viewportPos.x < 1;
		}
	}
}
