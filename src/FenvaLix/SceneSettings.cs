/*
 * On sub-scene entry, moves the camera's parent to x 0, y 0 while keeping its z, then sets the
 * table's fade and moves it to the scene slot chosen by tablePos.
 */
using UnityEngine;

namespace FenvaLix {
	public class SceneSettings : MonoBehaviour, ISubSceneEnterHandler {
		public int tablePos;
		public float alpha = 1;

		public void OnEnterState () {
			Game.mainCamera.transform.parent.position = new Vector3(0, 0, Game.mainCamera.transform.parent.position.z);
			Table.instance.alpha = alpha;
			Table.instance.mainObj.transform.position = Table.instance.GetTargetPos(tablePos);
		}
	}
}
