/*
 * Shows a direction arrow and a tint on landing, and hides the arrow on takeoff.
 */
using UnityEngine;

[System.Serializable]
public class ui_LC : MonoBehaviour {

	public Transform arrowT;
	public Renderer tintR;
	public Transform uiT;
	private float scaleTarget = 1.0f;

	public virtual void Halt(int landedDirection){

		arrowT.gameObject.SetActive(true);
		Vector3 angles = arrowT.localEulerAngles;
		// Clamping to [-1,0] and then taking the absolute value turns any negative direction into
		// 180 degrees (-3 → 1 → 180) and zero or positive into 0.
		angles.y = Mathf.Abs(Mathf.Clamp(landedDirection, -1.0f, 0.0f)) * 180.0f;
		arrowT.localEulerAngles = angles;

	}

	public virtual void Landed(int currentSphere, int landedDirection){
		tintR.enabled = true;
		// Sphere indices below 1 force direction +1, and index 11 forces -1.
		if(currentSphere < 1) landedDirection = +1;
		if(currentSphere == 11) landedDirection = -1;
		Halt(landedDirection);
	}

	public virtual void Go(int takeoffDirection, bool onSphere){
		arrowT.gameObject.SetActive(false);
		tintR.enabled = onSphere;
	}

	public virtual void InputEffect(float stepDelta){
		// The magnitude is clamped, so 2 gives 1.25 and 0 gives 0.75.
		scaleTarget = Mathf.Clamp(Mathf.Abs(stepDelta), 0.75f, 1.25f);
	}

}
