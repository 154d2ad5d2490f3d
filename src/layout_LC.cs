/*
 * On Awake, estimates the screen diagonal in inches, adds curve keys, and then evaluates them to
 * set the camera field of view from the aspect ratio and the UI scale from the diagonal.
 * ScreenDiagonalInches and InitCurves must run before the two evaluations.
 */
using UnityEngine;

[System.Serializable]
public class layout_LC : MonoBehaviour {
	public Camera viewCamera;
	public Transform uiT;
	public TextMesh devText;
	public AnimationCurve aspectToFov;
	public AnimationCurve sizeToUI;
	private float screenSize;
	
	// Use this for initialization
	public virtual void  Awake (){
		ScreenDiagonalInches();
		InitCurves();
		FitSpheres();
		ScaleUI();
	}
	
	public virtual void  InitCurves (){
		// Keys are added at runtime to whatever keys the curves already hold.
		aspectToFov.AddKey(0.5628036f, 31f);
		aspectToFov.AddKey(0.7501735f, 24f);
		aspectToFov.AddKey(1.777151f, 18f);
		sizeToUI.AddKey(4f, 1.75f);
		sizeToUI.AddKey(9.7f, 1f);
	}
	
	public virtual void  FitSpheres (){
		viewCamera.fieldOfView = aspectToFov.Evaluate(viewCamera.aspect);
	}
	
	public virtual void  ScaleUI (){
		uiT.localScale = Vector3.one * sizeToUI.Evaluate(screenSize);
	}
	
	public virtual void  ScreenDiagonalInches (){
		float screenDiagonalPixels = Mathf.Sqrt(Screen.width*Screen.width + Screen.height*Screen.height);
		
		float screenDPI = Screen.dpi;
		// A DPI below 25 or above 1000 falls back to 150, so a 1920x1080 screen (about 2203 pixels
		// diagonal) reads as about 14.7 inches.
		if (screenDPI < 25 || screenDPI > 1000) screenDPI = 150;
		
		screenSize = screenDiagonalPixels / screenDPI;
		devText.text = screenSize.ToString();
	}
}
