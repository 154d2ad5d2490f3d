/*
 * Shows, in a GUIText, the names of the objects that Cursor last reported as hovered and pressed;
 * the backslash key toggles the text.
 */
using UnityEngine;
using System;

namespace Neighbor
{
	public class CursorDebug : MonoBehaviour {
		[NonSerialized]
		[HideInInspector]
		public GameObject hoverObject;
		[NonSerialized]
		[HideInInspector]
		public GameObject cursorDownObject;
		public static CursorDebug main;

		private void Awake() {
			main = this;
		}

		void Start() {
			// The text starts hidden, and the component runs only if DebugManager has debug mode
			// on at startup.
			this.GetComponent<GUIText>().enabled = false;
			if(DebugManager.main != null && DebugManager.main.Debug) {
				this.enabled = true;
			} else {
				this.enabled = false;
			}
		}

		void Update() {
			if(Input.GetKeyDown(KeyCode.Backslash)) {
				this.GetComponent<GUIText>().enabled = !this.GetComponent<GUIText>().enabled;
			}

			if(this.GetComponent<GUIText>().enabled) {
				// A null object shows as none.
				this.GetComponent<GUIText>().text = "Clicked: " + (cursorDownObject == null ? "none" : cursorDownObject.name) + ", Hovered: " + (hoverObject == null ? "none" : hoverObject.name);
			}
		}

	}
}
