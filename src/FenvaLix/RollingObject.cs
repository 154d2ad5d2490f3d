/*
 * Keeps a rolling object resting on the Water layer and rotates it to match its x position, as if
 * rolling without slipping. Radii come from raycasts that start one unit out from the centre and
 * point back in. The downward radius sets the height each frame, and the average of the right and
 * down radii sets the turn rate. Frame-to-frame speed drives a following roll sound, and
 * GetMinPos/GetMaxPos give x positions just past the camera's left and right edges.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace FenvaLix {
	public class RollingObject : MonoBehaviour {
		public SoundDefinition rollSound;
		
		private SoundInstance rollSoundInstance;

		private float startYOffset;
		private float avgRadius;
		
		void OnEnable () {
			avgRadius = Mathf.Lerp(GetCurrentRadius(Vector3.right), GetCurrentRadius(Vector3.down), 0.5f);

			rollSoundInstance = rollSound.PlayFollowing(gameObject, 0, 1);
			// Fixed height of the point below the object; LateUpdate adds the current downward
			// radius back so that point stays put as the shape changes.
			startYOffset = transform.position.y - GetCurrentRadius(Vector3.down);
		}

		void OnDisable () {
			if (rollSoundInstance) {
				rollSoundInstance.StopAndDestroy();
			}
		}

		private Vector3 lastPos;

		void LateUpdate () {			
			var pos = transform.position;
			pos.y = startYOffset + GetCurrentRadius(Vector3.down);
			transform.position = pos;
			
			if (rollSoundInstance && Time.deltaTime > 0) {
				var velocity = (transform.position - lastPos) / Time.deltaTime;
				
				// Speed 0.1 gives volume and pitch 0.5; 0.2 or more gives 1.
				var volume = Mathf.InverseLerp(0f, 0.2f, velocity.magnitude);
				
				rollSoundInstance.normalizedVolume = volume;
				rollSoundInstance.normalizedPitch = volume;
			}
			lastPos = transform.position;

			// One circumference of travel, 2·π·avgRadius, is one -360 degree turn; with avgRadius
			// 0.5, moving x by π gives exactly one turn.
			transform.rotation = Quaternion.Euler(0, 0, transform.position.x / (2 * avgRadius * Mathf.PI) * -360f);
		}

		private float GetCurrentRadius(Vector3 direction) {
			float length = 1;
			
			direction.Normalize();
			
			var rayDir = -direction;
			
			// The ray starts length units out along the direction and points back at the centre,
			// so the hit is the outer surface on that side.
			var raySource = transform.position + direction * length;
			var hit = Physics2D.Raycast(raySource, rayDir, length, 1 << LayerMask.NameToLayer("Water"));
			if (hit.collider) {
				Debug.DrawLine(raySource, hit.point, Color.green);
			} else {
				Debug.DrawRay(raySource, rayDir.normalized * length, Color.red);
			}
					
			return (hit.point - (Vector2)transform.position).magnitude;
		}
		
		public float GetMinPos () {
			return Game.mainCamera.transform.position.x - Game.mainCamera.aspect * Game.mainCamera.orthographicSize - GetCurrentRadius(Vector3.right) - 0.12f;
		}
		
		public float GetMaxPos () {
			return Game.mainCamera.transform.position.x + Game.mainCamera.aspect * Game.mainCamera.orthographicSize + GetCurrentRadius(Vector3.left) + 0.01f;
		}
	}
}
