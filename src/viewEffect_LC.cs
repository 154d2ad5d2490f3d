/*
 * Each frame sets bloom intensity from a curve evaluated at the traveler's world z position.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[System.Serializable]
public class viewEffect_LC : MonoBehaviour {

	public AnimationCurve distanceToEffect;
	public Transform travelerT;
	public BloomOptimized boomS;

	private float bloomIntensity;
	private float inputIntensity;

	public virtual void Update(){
		SetBloom();
	}

	public virtual void SetBloom(){
		// The curve value is used directly, with no smoothing between frames.
		float surge = distanceToEffect.Evaluate(travelerT.position.z);
		boomS.intensity = surge;
	}

	public virtual void SetInputIntensity(float stepDelta){
		inputIntensity = Mathf.Abs(stepDelta);
	}

}
