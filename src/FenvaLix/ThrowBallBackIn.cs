/*
 * Returns a ball that has left the camera view on the left or right. Once the whole circle is past
 * an edge, a coroutine waits, places the body at x = ±(half view width + 0.1), y -0.2, on that
 * side, and throws it back inward. Until the ball's position is inside the view horizontally
 * again, Update does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix {
	public class ThrowBallBackIn : MonoBehaviour {
		private CircleCollider2D circleCollider;
		
		void Start () {
			 circleCollider = GetComponentInChildren<CircleCollider2D>();
		}

		private bool waitForEnter = false;

		void Update () {
			if (waitForEnter) {
				Vector3 pt = Game.mainCamera.WorldToViewportPoint(transform.position);
				if (pt.x > 0 && pt.x < 1) {
					waitForEnter = false;
				}
				return;
			}
			
			// Half the view width is orthographicSize·aspect, e.g. 5·1.6 = 8, and the ball's
			// radius is added so the whole circle must be out.
			if (transform.position.x + circleCollider.radius < Game.mainCamera.transform.position.x - Game.mainCamera.orthographicSize * Game.mainCamera.aspect) {
				var newPos = new Vector2(-(Game.mainCamera.orthographicSize * Game.mainCamera.aspect + 0.1f), -0.2f);
				var newVelocity = new Vector2(0.5f, 1);
				
				waitForEnter = true;
				StartCoroutine(Enter(newPos, newVelocity));
				return;
			}

			if (transform.position.x - circleCollider.radius > Game.mainCamera.transform.position.x + Game.mainCamera.orthographicSize * Game.mainCamera.aspect) {
				var newPos = new Vector2(Game.mainCamera.orthographicSize * Game.mainCamera.aspect + 0.1f, -0.2f);
				var newVelocity = new Vector2(-0.5f, 1);
				
				waitForEnter = true;
				StartCoroutine(Enter(newPos, newVelocity));
			}
		}

		IEnumerator Enter (Vector2 position, Vector2 velocity) {
			yield return new WaitForSeconds(0.5f);

			// The extra wait grows with the distance from the re-entry x, capped at 1 s; 0.3 units
			// away adds 0.3 s.
			float addTime = Mathf.Min(1, Mathf.Abs(position.x - transform.position.x));
			
			yield return new WaitForSeconds(addTime);
			GetComponent<Rigidbody2D>().isKinematic = true;
			// Position and velocity are set on the Rigidbody2D, with isKinematic on only around
			// the position change.
			GetComponent<Rigidbody2D>().position = position;
			GetComponent<Rigidbody2D>().isKinematic = false;
			GetComponent<Rigidbody2D>().velocity = velocity;
		}
	}
}
