/*
 * Eases a handle's z rotation toward a target angle, which grows by each angular step that
 * TouchTitle receives while input is held. The eased angle also sets a title alpha that fades out
 * as the angle nears minus 360 degrees. TitleOff hides this object and the handle, then calls
 * tripS.BeginJourney.
 */
using UnityEngine;

[System.Serializable]
public class handle_LC : MonoBehaviour {
	public trips_LC tripS;
	public Transform handleT;

	private float targetAngle;
	private float currentAngle;
	private float damp;
	private bool started;
	private Renderer[]  titleR;

	public handle_LC(){
		damp = 7f;
	}
	
	// Use this for initialization
	public virtual void  Start (){
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		MoveHandle();
	}
	
	public virtual void  MoveHandle (){
		// Damp times deltaTime is the lerp fraction, so at 60 fps about 12% of the remaining gap
		// closes each frame.
		currentAngle = Mathf.LerpAngle(currentAngle, targetAngle, damp * Time.deltaTime); 
		handleT.eulerAngles = handleT.eulerAngles.With( z: currentAngle );
		started = currentAngle < -360f;
	}
	
	public virtual bool  TouchTitle ( float stepAngle,   float previousAngle  ){
		// for when spin direction changes
		if (Mathf.Sign(stepAngle) != Mathf.Sign(previousAngle)) {
			if (Mathf.Abs(stepAngle) > 90f) {
				if (stepAngle < 0) stepAngle = 360 + stepAngle;
				else stepAngle -= 360;
			} else stepAngle *= -1;
		}

		// Example: previous 170 and step -170 have different signs and |step| > 90, so step
		// becomes 190 and the delta is +20 instead of -340.
		float angleDelta = stepAngle - previousAngle;
		targetAngle += angleDelta;
		return true;
	}
	
	public virtual void  FadeTitle (){
		// Angle 0 gives alpha 1 and -360 gives 0, so -90 gives 0.75; any positive angle clamps to
		// full alpha.
		float titleAlpha = 1f - Mathf.Clamp(currentAngle / -360f, 0, 1);
		
		foreach (Renderer r in titleR) r.material.color = r.material.color.With( a: titleAlpha );
	}
	
	public virtual void  TitleOff (){
		gameObject.SetActive(false);

		handleT.gameObject.SetActive(false);
		tripS.BeginJourney();
	}
}
