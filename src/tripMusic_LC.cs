/*
 * Maps spheres to tracks on musicS. FirstTrack plays track 0, SphereTrack plays the sphere index
 * plus one, and track 13 is an input layer whose volume follows recent input intensity. Volume
 * changes are throttled by time.
 */
using UnityEngine;

[System.Serializable]
public class tripMusic_LC : MonoBehaviour {

	public MixerInterface_LC musicS;
	private int currentSphere;
	private float fadeTime;
	private int inputTrackID;
	private float intensityTime;
	private float intensityLevel;

	public tripMusic_LC (){
		inputTrackID = 13;
	}
	
	public virtual void  SphereTrack (  int sphereID  ){
		int startID = sphereID + 1;
		musicS.PlayTrack(startID, true, 1f, true);
		currentSphere = sphereID;
	}
	
	public virtual void  FadeSphereMusic (  float distanceFactor  ){
		// Sphere fades update at most once per 0.3 seconds, setting the volume of the stored
		// sphere's track to 1 minus the factor.
		if (Time.time > fadeTime) {
			
			int endID = currentSphere;
			musicS.SetVolume(endID, 1f-distanceFactor);
			
			fadeTime = Time.time + .3f;
		}
	}
	
	
	public virtual void  StopTrack (  int sphereID  ){
		int endID = sphereID;
		musicS.StopTrack(endID);
	}
	
	public virtual void  FirstTrack (){
		musicS.PlayTrack(0, true, 1.0f, true);
	}
	
	public virtual void  FadeInputTrack (  float intensity  ){
		intensityLevel += Mathf.Abs(intensity) * Time.deltaTime;
		
		if (Time.time > intensityTime) {
			// A constant intensity of 8 over a half-second window sums to 4 and gives volume 0.4;
			// a sum of 10 or more saturates at 1.
			float volume = Mathf.Clamp(intensityLevel * .1f, 0f, 1f);
			musicS.SetVolume(inputTrackID, volume);
			intensityLevel = 0;
			intensityTime = Time.time + .5f;
		}
	}
	
	public virtual void  SilenceInputTrack (){
		musicS.SetVolume(inputTrackID, 0);
		intensityLevel = 0;
	}
}
