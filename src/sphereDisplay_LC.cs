/*
 * Colours the camera background, two obscuring overlays and the enclosing big sphere's renderers
 * from a skyColors palette indexed by sphere. SwitchSphere chooses the previous and next palette
 * entries and sets overlay visibility. FadeSpheres blends the sky between those two entries by a
 * distance factor, and SetSky fixes the sky on landing; both then call SetColors to apply the
 * stored colours. Every palette index is clamped to 0..numberOfSpheres.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class sphereDisplay_LC : MonoBehaviour {
	public Renderer obscureR;
	public Renderer smallObscureR;
	public  Camera viewCam;
	public  Color[] skyColors;
	
	private Color skyColor;
	private Color innerColor;
	private Color innerFadeColor;
	private int previousSphere;
	private int currentSphere;
	private int numberOfSpheres;
	private Renderer[]  currentBigSpheres;
	private bool zoomingIn;
	
	// Use this for initialization
	public virtual void  Start (){
		obscureR.material.color = obscureR.material.color.With( a: 0  );

		// This is the highest valid palette index and serves as the clamp limit; 13 colours give
		// 12.
		numberOfSpheres = skyColors.Length - 1;
	}
	
	public virtual void  FadeSpheres (  float distanceFactor,  Renderer[]  bigSpheresR  ){
		currentBigSpheres = bigSpheresR;
		
		// Factor 0 gives the previous sphere's colour and 1 gives the next; SetColors paints the
		// big sphere in it with alpha equal to the factor.
		skyColor = Color.Lerp(skyColors[previousSphere], skyColors[currentSphere], distanceFactor);
		
		SetColors(distanceFactor, true);
		
		// This runs after SetColors has zeroed the overlay alpha, so it overrides that alpha.
		obscureR.material.color = obscureR.material.color.With( a: distanceFactor );
	}
	
	public virtual void  ShowSmallObscure ( bool visible  ){
		smallObscureR.enabled = visible;
	}
	
	public virtual void  SwitchSphere (  int thisSphere,   int thisDirection  ){
		zoomingIn = thisDirection < 0;
		
		previousSphere = thisSphere;
		currentSphere = thisSphere + 1;

		currentSphere = Mathf.Clamp(currentSphere, 0, numberOfSpheres);
		previousSphere = Mathf.Clamp(previousSphere, 0, numberOfSpheres);

		// Example: thisSphere 4 gives currentSphere 5, inner fade colour entry 3 and, coming from
		// the big sphere, inner colour entry 2.
		innerFadeColor = skyColors[ Mathf.Clamp(currentSphere - 2, 0, numberOfSpheres) ];

		if (thisDirection < 0) { //came from big sphere
			innerColor = skyColors[Mathf.Clamp(currentSphere - 3, 0, numberOfSpheres) ];
			obscureR.material.color = obscureR.material.color.With( a: 1f );
		}
		
		// The large overlay shows from index 2 upward and the small one from index 3.
		obscureR.enabled = currentSphere > 1;
		smallObscureR.enabled = currentSphere > 2;
	}
	
	public virtual void  SetSky (  int thisSphere,   int landingDirection  ){
		
		zoomingIn = landingDirection < 0;
		if (zoomingIn) thisSphere++; //new skyColor is where you stand after change not where you were when left
		skyColor = skyColors[ Mathf.Clamp(thisSphere , 0, numberOfSpheres) ];
		innerColor = skyColors[ Mathf.Clamp(thisSphere - 2, 0, numberOfSpheres) ];
		
		innerFadeColor = innerColor;
		SetColors(0, !zoomingIn);
		// When zooming in past index 2, the overlay goes back to opaque after SetColors cleared
		// it.
		if (zoomingIn && currentSphere > 2) obscureR.material.color = obscureR.material.color.With( a: 1f);
	}
	
	public virtual void  SetColors (  float sphereAlpha,   bool colorSphere  ){
		viewCam.backgroundColor = skyColor;
		obscureR.material.color = innerFadeColor;
		obscureR.material.color = obscureR.material.color.With( a: 0 );

		smallObscureR.material.color = innerColor;
		smallObscureR.material.color = smallObscureR.material.color.With( a: 1f );

		if (colorSphere  && currentBigSpheres != null && currentBigSpheres.Length > 0)  foreach ( Renderer ur in currentBigSpheres ) {
			ur.material.color = skyColor;
			ur.material.color = ur.material.color.With( a: sphereAlpha );
		}
	}
}
