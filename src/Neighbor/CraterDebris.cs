/*
 * Shows or hides three groups of crater debris to match the graphics clutter setting. It applies
 * the setting once at start and again whenever "clutter-changed" fires.
 */
using UnityEngine;

namespace Neighbor {
public class CraterDebris : MonoBehaviour {
	public Transform boulders;
	public Transform rocksDense;
	public Transform rocksSparse;
	
	public void Start() {
		EventManager.AddEventListener("clutter-changed", OnClutterChange);
		OnClutterChange();
	}

	/// <summary>
	/// Boulders show at every level except None. Sparse adds only the sparse rocks and Dense only
	/// the dense rocks, so the two rock sets are never active together. A value matching no case
	/// leaves the current state as it is.
	/// </summary>
	public void OnClutterChange() {
		switch (GraphicsManager.main.clutter) {
		case GraphicsManager.Clutter.None:
			boulders.gameObject.SetActive(false);
			rocksDense.gameObject.SetActive(false);
			rocksSparse.gameObject.SetActive(false);
			break;
		case GraphicsManager.Clutter.Rare:
			boulders.gameObject.SetActive(true);
			rocksDense.gameObject.SetActive(false);
			rocksSparse.gameObject.SetActive(false);
			break;
		case GraphicsManager.Clutter.Sparse:
			boulders.gameObject.SetActive(true);
			rocksDense.gameObject.SetActive(false);
			rocksSparse.gameObject.SetActive(true);
			break;
		case GraphicsManager.Clutter.Dense:
			boulders.gameObject.SetActive(true);
			rocksDense.gameObject.SetActive(true);
			rocksSparse.gameObject.SetActive(false);
			break;
		}
	}
}

}
