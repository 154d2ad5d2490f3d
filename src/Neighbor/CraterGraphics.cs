/*
 * Turns every Projector in the scene on or off to match the graphics projectors flag, at start and
 * on each "projectors-changed" event.
 */
using UnityEngine;

namespace Neighbor {
public class CraterGraphics : MonoBehaviour {
	public void Start() {
		EventManager.AddEventListener("projectors-changed", OnProjectorsChanged);
		OnProjectorsChanged();
	}

	public void OnProjectorsChanged() {
		// Searched fresh on each call, so every projector present at that moment follows the flag.
		Projector[] allProjectors = FindObjectsOfType(typeof(Projector)) as Projector[];
		foreach (Projector p in allProjectors) {
			p.enabled = GraphicsManager.main.projectors;
		}
	}
}

}
