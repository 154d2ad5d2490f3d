using UnityEngine;

namespace Neighbor {
    // Keeps this object's up direction aligned with the world's up direction
	public class CraterUp : MonoBehaviour {
		public void LateUpdate () {
            transform.up = Vector3.up;
		}
	}
}
