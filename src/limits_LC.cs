/*
 * Fades a full-screen overlay whose alpha eases toward fadeTarget in Update while atLimit is set,
 * and disables the overlay once a zero target is nearly reached. FadeScreen raises the target with
 * the still angle beyond 720 degrees and recolours the overlay when the sphere ID changes; FadeOff
 * drops the target to zero.
 */
using UnityEngine;

[System.Serializable]
public class limits_LC : MonoBehaviour {

	public Renderer fadeScreenR;
	public Color earthFadeColor;
	public Color heavenFadeColor;

	private bool atLimit;
	private float fadeTarget;
	private float fadeSpeed;
	private int oldSphereID;

	public limits_LC (){
		fadeSpeed = 1;
		// This starting ID makes the first FadeScreen call set the colour unless that call passes
		// 666.
		oldSphereID = 666;
	}

	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update(){
		if (atLimit) {
			fadeScreenR.material.color = fadeScreenR.material.color.With( a: Mathf.Lerp(fadeScreenR.material.color.a, fadeTarget, fadeSpeed * Time.deltaTime) );
			if (fadeTarget == 0 && Mathf.Abs(fadeScreenR.material.color.a - fadeTarget) < .01f) HideScreen();
		}
	}	
	
	public virtual void FadeScreen ( int sphereID,   float stillAngle  ){

		float delta = Mathf.Max(0, Mathf.Abs(stillAngle) - 720);

		if (sphereID != oldSphereID) {
			// IDs below 6 take the earth colour and the rest take the heaven colour; alpha
			// restarts at 0 so the new colour fades in.
			if (sphereID < 6){
				fadeScreenR.material.color = earthFadeColor;
			} else {
				fadeScreenR.material.color = heavenFadeColor;
			}

			fadeScreenR.material.color = fadeScreenR.material.color.With( a: 0 );
			oldSphereID = sphereID;
		}
			
		fadeScreenR.enabled = true;

		atLimit = true;
		// Example: stillAngle 1000 gives delta 280 and target 0.42; the 0.9 cap is reached at 1320
		// degrees.
		fadeTarget = Mathf.Clamp( (delta * 1f * .0015f), 0, .9f);
	}
	
	public virtual void HideScreen(){
		atLimit = false;
		fadeScreenR.enabled = false;
	}

	public virtual void FadeOff(){
		fadeTarget = 0;
	}

}
