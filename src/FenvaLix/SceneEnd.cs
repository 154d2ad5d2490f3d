/*
 * Calls Game.EndGame once, on the first Update this component runs.
 */
using UnityEngine;

namespace FenvaLix {
	public class SceneEnd : MonoBehaviour {

		bool ended = false;
		void OnEnable() {
		}

		// Update is called once per frame
		void Update () {
			if (!ended) {
				End();
			}
		}

		void End() {
			ended = true;
			Game.EndGame ();
		}
	}
}
