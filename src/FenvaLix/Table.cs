/*
 * Singleton for the table scene root. The root is faded through a black overlay, and each table
 * scene is selected by moving the root by the negative of that scene's local position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix {
	public class Table : MonoBehaviour {
		private static Table _instance;
		public static Table instance {
			get {
				if (!_instance) {
					_instance = FindObjectOfType<Table>();
				}
				return _instance;
			}
			private set {
				_instance = value;
			}
		}
		
		public GameObject mainObj;
		public List<GameObject> tableScenes;

		public SpriteRenderer blackFade;
		
		void Awake() {
			instance = this;
			// Starts fully black, and through the setter this also deactivates the table object.
			alpha = 0;
		}
		
		public float alpha {
			get {
				return 1 - blackFade.color.a;
			}
			set {
				var c = blackFade.color;
				c.a = 1 - value;
				blackFade.color = c;
				
				// Alpha 0 deactivates the table object; any positive alpha reactivates it.
				this.gameObject.SetActive(value > 0);
			}
		}
		
		public Vector3 GetTargetPos (int tablePos) {
			return -tableScenes[tablePos].transform.localPosition;
		}
	}
}
