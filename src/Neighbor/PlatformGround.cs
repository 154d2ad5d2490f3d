/*
 * Forces its game object onto groundLayer when it wakes, and holds a reference to its platform.
 */
using UnityEngine;

namespace Neighbor {
	public class PlatformGround : MonoBehaviour {
		public Platform platform;
		public static int groundLayer = 13;
		public void Awake() {
			if(gameObject.layer != groundLayer) {
				gameObject.layer = groundLayer;
			}
		}
	}
}
