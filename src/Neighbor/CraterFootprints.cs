/*
 * Applies the footprint quality setting when "footprints-changed" fires. None resets the
 * footprints and disables every character footprint component found at Awake. Few and Many set
 * footprints per block to the low or high count (64 or 256 by default), reset, and re-enable those
 * components. Start only subscribes and does not apply the current setting.
 */
using UnityEngine;

namespace Neighbor {
public class CraterFootprints : MonoBehaviour {
	public int lowFootprintCount = 64;
	public int highFootprintCount = 256;
	protected Footprints footprints;
	protected CharacterFootprints[] characterFootprints;

	public void Awake() {
		footprints = GetComponent<Footprints>();
		// Collected once, so characters created after Awake are not affected by later changes.
		characterFootprints = FindObjectsOfType(typeof(CharacterFootprints)) as CharacterFootprints[];
	}
	
	public void Start() {
		EventManager.AddEventListener("footprints-changed", OnFootprintsChange);
	}
	
	public void OnFootprintsChange() {
		switch (GraphicsManager.main.footprints) {
		case GraphicsManager.Footprints.None:
			footprints.Reset();
			foreach (CharacterFootprints characterFootprint in characterFootprints) {
				characterFootprint.enabled = false;
			}
			break;
		case GraphicsManager.Footprints.Few:
			footprints.footprintsPerBlock = lowFootprintCount;
			footprints.Reset();
			foreach (CharacterFootprints characterFootprint in characterFootprints) {
				characterFootprint.enabled = true;
			}
			break;
		case GraphicsManager.Footprints.Many:
			footprints.footprintsPerBlock = highFootprintCount;
			footprints.Reset();
			foreach (CharacterFootprints characterFootprint in characterFootprints) {
				characterFootprint.enabled = true;
			}
			break;
		}
	}
}

}
