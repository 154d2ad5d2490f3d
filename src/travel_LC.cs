/*
 * Eases a viewer's z toward a travel target that each spin step pushes in or out. Both the step
 * size and the main camera's field of view scale with how far out the target already is.
 */
using UnityEngine;

[System.Serializable]
public class travel_LC : MonoBehaviour {
	public Transform viewerT;
	public Transform spheresT;
	private float damp;
	private float closeDistance;
	private float farDistance;
	private float travelTarget;
	
	public travel_LC (){
		damp = 3f;
		closeDistance = .5f;
		farDistance = 1600f;
	}

	public virtual void  Start (){
		travelTarget = viewerT.position.z;
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		float moveZ = Mathf.Lerp(viewerT.position.z, travelTarget, damp * Time.deltaTime);

		viewerT.position = viewerT.position.With( z: moveZ );
	}
	
	public virtual void  MoveViewer (  float stepAngle,  float previousAngle  ){
		// for when spin direction changes
		if (Mathf.Sign(stepAngle) != Mathf.Sign(previousAngle)) {
			// Across a sign change, a step above 90 degrees is treated as crossing ±180 and
			// wrapped by 360, and a smaller step has its sign flipped.
			if (Mathf.Abs(stepAngle) > 90) {
				if (stepAngle < 0) stepAngle = 360 + stepAngle; 
				else  stepAngle -= 360;
			} else  stepAngle *= -1;
		}
		
		float angleDelta = stepAngle - previousAngle;
		// At target 800 of 1600, progression is about 0.5 and the field of view is 85, so a +10
		// degree delta lowers the target by 5.
		float progression = Mathf.Lerp(.001f, 1f, travelTarget / farDistance);
		Camera.main.fieldOfView = Mathf.Lerp(20, 150, travelTarget / farDistance);
		
		travelTarget += (angleDelta * progression) * -1f;
		travelTarget = Mathf.Clamp(travelTarget, closeDistance, farDistance);
	}
}
