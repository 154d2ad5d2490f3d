/*
 * Moves the main camera's parent up or down in whole screen heights to show the screen holding
 * this object, but only while the object is within the horizontal view; otherwise the camera goes
 * back to height zero.
 */
using UnityEngine;

namespace FenvaLix {
	public class BallCameraSwitch : MonoBehaviour {

		// Use this for initialization
		void Start () {
		}

		// Update is called once per frame
		void Update () {

			Vector2 cameraSize = 2 * new Vector3(Game.mainCamera.aspect, 1) * Game.mainCamera.orthographicSize;
			int k = 0;
			if (this.transform.position.x < Game.mainCamera.orthographicSize * Game.mainCamera.aspect) {
				if (this.transform.position.x > -Game.mainCamera.orthographicSize * Game.mainCamera.aspect) {
					// Rounds to the nearest screen; with orthographicSize 5 the height is 10, so y
					// 14 gives k 1.
					k = Mathf.RoundToInt(this.transform.position.y / cameraSize.y);
				}
			}
			Vector2 offset = new Vector2(0, k * cameraSize.y);
			Game.mainCamera.transform.parent.position = new Vector3(offset.x, offset.y, Game.mainCamera.transform.parent.position.z);

		}
	}
}
