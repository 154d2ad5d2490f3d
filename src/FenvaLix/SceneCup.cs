/*
 * Runs the cup round: one ball drops at the target point, then each switch press spawns another
 * near it, ten in all. A further press hides the cup, adds MoveOutTorque to every ball and waits
 * until Update's pruning has emptied the list, then moves the table to target position 3 and ends
 * the sub-scene. CreateBall registers every ball in objects and in the shadow fix's list, so
 * objects is shared between the coroutine and Update.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace FenvaLix {

	public class SceneCup : MonoBehaviour, ISubSceneEnterHandler, ISubSceneExitHandler {

		public ShadowFix shadowFix;
		public GameObject endObjects;
		public TransformSlider slider;
		public GameObject cup;
		public CordHandle handle;
		public Schalter schalter;
		public GameObject normalBallPrefab;
		public Transform targetPoint;
		public SoundDefinition teleportSound;

		int switchCount = 0;
		int objectCreateCount = 0;
		internal System.Collections.Generic.List<GameObject> objects = new System.Collections.Generic.List<GameObject>();
		public float startPointRandomX = 0.02f;

		#region ISubSceneEnterHandler implementation

		public void OnEnterState() {
			StartCoroutine(Scene());
		}

		#endregion

		#region Update
		
		// Update is called once per frame
		void Update () {
			// Walks backwards so RemoveAt never skips an entry; destroyed balls compare equal to
			// null through Unity's object equality, which is what lets the empty-list wait finish.
			for (int i = objects.Count - 1; i >= 0; --i) {
				if (objects [i] == null) {
					objects.RemoveAt (i);
				}
			}
		}

		#endregion

		#region ISubSceneEnterHandler implementation

		IEnumerator Scene() {
			handle.SetHidden (true);
			// The first ball sits at the left edge of the spread the later random balls use.
			Vector3 p = targetPoint.position + (Vector3.right * -startPointRandomX);
			GameObject obj = CreateBall(normalBallPrefab, p);
			Destroy(obj.GetComponentInChildren<RandomizeSprite>());
			yield return new WaitForSeconds(2f);
			GetComponent<StartRoundSound>().Play();
			yield return new WaitForSeconds(2f);
			handle.SetHidden (false);
			while (switchCount < 10) {
				yield return new WaitForSwitch(schalter);
				switchCount++;
				Vector3 pos = targetPoint.position + (Vector3.right * UnityEngine.Random.Range(-startPointRandomX, startPointRandomX));
				CreateBall(normalBallPrefab, pos);
				InputManager.instance.ReleaseAll();
			}

			yield return new WaitForSwitch(schalter);
			teleportSound.Play(gameObject, 1f, 1f);
			cup.SetActive(false);
			shadowFix.forceActive = true;
			slider.max = 1;
			for (int i = 0; i < objects.Count; i++) {
				objects[i].GetComponentInChildren<Rigidbody2D>().gameObject.AddComponent<MoveOutTorque>();
			}
			// Only Update's pruning shrinks the list, so this waits for every ball to be
			// destroyed.
			yield return new WaitWhile(() => objects.Count > 0);
			float moveTime = 6f;
			LeanTween.move(Table.instance.mainObj.gameObject, Table.instance.GetTargetPos(3), moveTime).setEase(LeanTweenType.easeInOutSine);
			yield return new WaitForSeconds(moveTime);
			GetComponentInParent<SubSceneState>().End();
		}

		GameObject CreateBall(GameObject prefab, Vector3 pos) {
			objectCreateCount++;
			GameObject obj = Instantiate(prefab, pos, Quaternion.identity);
			obj.transform.parent = transform;
			obj.GetComponentInChildren<Rigidbody2D>().velocity = Vector3.zero;
			obj.GetComponentInChildren<Rigidbody2D>().angularVelocity = UnityEngine.Random.Range(-100, 100);
			SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < sprites.Length; i++) {
				SpriteRenderer sprite = sprites[i];
				// Raises every sprite by five sorting orders per ball created, e.g. the third ball
				// gets +15, so newer balls draw over older ones.
				sprite.sortingOrder += objectCreateCount * 5;
			}
			objects.Add(obj);
			shadowFix.shadows.AddRange(obj.GetComponent<Ball>().shadows);
			return obj;
		}

		#endregion

		#region ISubSceneExitHandler implementation

		public void OnExitState ()
		{
		}

		#endregion
	}
}
