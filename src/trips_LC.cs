/*
 * Runs travel between nested spheres, driven by spin angles from orbit_LC through MoveViewer or by
 * mouse buttons in dev mode, and informs the display, music, name, UI and limit components. While
 * tripping, each angular step yields a suggested target. Trip clamps that target, or snaps it to
 * the current band's edge and stops. Once the traveler settles near the target, Landed steps the
 * sphere index and updates those components. Each index n owns a band offset by n band widths, and
 * at most the inner, current and outer spheres stay active.
 */
using UnityEngine;

[System.Serializable]
public class trips_LC : MonoBehaviour {
	public Transform[] spheresT;
	public Transform travelerT;
	public Transform viewerT;
	public sphereDisplay_LC sphereS;
	public tripMusic_LC musicS;
	public GameObject spheresO;
	public sphereName_LC nameS;
	public ui_LC uiS;
	public limits_LC limitS;

	private bool tripping;
	private int currentSphere;
	private float aspectScale;
	private float seventh;
	private Vector3 smallV;
	private Vector3 normalV;
	private Vector3 bigV;
	private float minDistance;
	private float maxDistance;
	private Renderer[] bigSpheresR;
	private float tripSpeed;
	private bool onSphere;
	private float travelTarget;
	private float damp;
	public bool smooth;
	private float speed;
	private float stepDelta;
	private int landingDirection;
	private bool zapping;
	private int zapframes;
	private int lastIndex;
	private float viewerGap;
	private float currentVelocity;
	private float distanceFactor;
	private float suggestedTarget;
	private float furthestDistance;
	private float currentMin;
	private float currentMax;
	private int travelDirection;
	private int takeoffDirection;
	private float stillAngle;
	public bool dev;
	
	/// <summary>
	/// The band width is maxDistance - minDistance = 15.912, so band n runs from 2.658 + 15.912n to
	/// 18.57 + 15.912n.
	/// </summary>
	public trips_LC (){
		currentSphere = 1;
		minDistance = 2.658f;
		maxDistance = 18.57f;
		
		
		damp = 7f;
		speed = 0.01f;
		landingDirection = 1;
	}
	
	public virtual void  Awake (){
		DefineScale();
	}
	
	// Use this for initialization
	public virtual void  Start (){
		lastIndex = spheresT.Length - 1;

		// This is the largest allowed travel target; with 13 spheres it is 2.658 + 15.912*12 =
		// 193.602.
		furthestDistance = minDistance + (maxDistance - minDistance) * (spheresT.Length-1);
		
		sphereS.ShowSmallObscure(false);
		
		musicS.FirstTrack();
		
		travelTarget = minDistance;
		travelerT.position = travelerT.position.With( z: travelTarget );
		
		// travelDirection -1 makes the first Landed step currentSphere from 1 down to 0.
		travelDirection = -1;
		landingDirection = 1;
		
		Landed();
		
		musicS.SphereTrack(0); // earth music
		
		//knows which spheres scale to 7, to fade their alpha
		bigSpheresR = spheresT[1].GetComponentsInChildren<Renderer>();
		sphereS.FadeSpheres(0f, bigSpheresR);


	}
	
	public virtual void  DefineScale (){
		aspectScale = 7;
		seventh = 1f / aspectScale;
		smallV = new Vector3(seventh, seventh, seventh);
		normalV = new Vector3(1, 1, 1);
		bigV = new Vector3(aspectScale, aspectScale, aspectScale);
	}
	
	public virtual void  BeginJourney (){
		Debug.Log("I thought this wasn't called.");
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		if (dev) DevInput();
		
		SmoothMove();
		
		transform.position = transform.position.With( z: travelTarget );
		
		if (!onSphere) SyncToDistance();
	}
	
	public virtual void  DevInput (){
		if (tripping) {
			if (Input.GetMouseButtonUp(0)|| Input.GetMouseButtonUp(1)) StopTrip();
			else {
				// The left button moves outward and the right inward, each by 8*speed = 0.08 units
				// per frame.
				if (Input.GetMouseButton(0)) stepDelta = 8f;
				else if (Input.GetMouseButton(1)) stepDelta = -8f;
				
				suggestedTarget = travelTarget + stepDelta * speed;
				
				if (onSphere) LeaveSphere();
				Trip();
				
			}
		} else   if (Input.GetMouseButtonDown(0)) StartTrip();
		else   if (Input.GetMouseButtonDown(1)) StartTrip();
	}
	
	public virtual void  SmoothMove (){
		if (smooth == true) {
			travelerT.position = travelerT.position.With( z: Mathf.Lerp( travelerT.position.z, travelTarget, damp * Time.deltaTime ) );
		} else {
			travelerT.position = travelerT.position.With( z: travelTarget );
		}
		
		viewerGap = travelTarget - travelerT.position.z;
		
		// Landing fires only off a sphere with no trip running, once the traveler is within 0.05
		// of its target.
		if (!onSphere && !tripping)   if (Mathf.Abs(travelerT.position.z - travelTarget) < .05f) Landed();
		
			// The remaining gap's per-frame ease step, times 100, is broadcast to every component
			// on spheresO and its children that has SetInputSpeed.
			float turnSpeed = (travelTarget - travelerT.position.z) * damp * Time.deltaTime;
			
			//iterate through children
			spheresO.BroadcastMessage("SetInputSpeed", turnSpeed * 100f);
	}
	
	public virtual void  StartTrip (){
		stillAngle = 0;
		
		uiS.Go(takeoffDirection, onSphere);
		tripping = true;
	}
	
	
	public virtual void  StopTrip (){
		// Mathf.Sign(0) is 1, so stopping without any step counts as an outward landing.
		landingDirection = (int)Mathf.Sign(stepDelta);
		stepDelta = 0;
		tripping = false;
		
	}
	
	public virtual void  ArrivedOnSphere (){
		StopTrip();
	}
	
	public virtual void  LeaveSphere (){
		takeoffDirection = (int)Mathf.Sign(stepDelta);
		
		SetTravelTarget(); // push it off the sphere
		
		// A takeoff opposite to the landing direction steps the index first, so the new sphere's
		// track plays.
		if (landingDirection != takeoffDirection) {
			SwitchSphere(takeoffDirection);
			
			musicS.SphereTrack(currentSphere);
		}
		if (takeoffDirection < 0) musicS.StopTrack(currentSphere+2);
		
		onSphere = false;
		// -666 is below -1, so sphereName_LC clears the ring.
		nameS.SetName(-666, 0);
		
		sphereS.SwitchSphere(currentSphere, takeoffDirection);
		uiS.Go(takeoffDirection, onSphere);
		
	}
	
	public virtual void  Landed (){
		onSphere = true;
	
		// The old sphere's track stops before the index changes, and the new one starts after
		// SwitchSphere and SyncToDistance.
		musicS.StopTrack(currentSphere);
		
		SwitchSphere(travelDirection);
		SyncToDistance();
		
		musicS.SphereTrack(currentSphere);
		nameS.SetName(currentSphere, landingDirection);
		sphereS.SetSky (currentSphere, landingDirection);
		
		uiS.Landed(currentSphere, landingDirection);
	}

	public virtual void  SwitchSphere( int sphereStep){
		int thisSphere = currentSphere;

		currentSphere += sphereStep;
		
		
		// The viewer's local z moves back one band width per index, so index 2 gives -31.824.
		viewerT.localPosition = viewerT.localPosition.With( z: 0 - ((maxDistance - minDistance) * currentSphere));
		
		if (sphereStep > 0 && thisSphere > 0) spheresT[thisSphere-1].gameObject.SetActive(false);
		
		
		// Band for index 3: 2.658 + 47.736 = 50.394 up to 18.57 + 47.736 = 66.306.
		currentMin = minDistance + (maxDistance - minDistance) * currentSphere;
		currentMax = maxDistance + (maxDistance - minDistance) * currentSphere;
		
		ActivateCurrentSpheres();
	}
	
	public virtual void  ActivateCurrentSpheres (){

		// Everything is hidden first, and the index is clamped to the last sphere before the
		// neighbours are shown.
		foreach ( Transform t in spheresT) t.gameObject.SetActive(false);
		if (currentSphere > spheresT.Length-1) currentSphere = spheresT.Length-1;
		
		// The inner neighbour is shown at 1/7 scale, the current sphere at 1 and the outer at 7;
		// the outer sphere's renderers are the ones faded.
		if (currentSphere > 0) {
			spheresT[currentSphere-1].localScale = smallV;
			spheresT[currentSphere-1].gameObject.SetActive(true);
		}
		if (currentSphere >= 0) {
			spheresT[currentSphere].localScale = normalV;
			spheresT[currentSphere].gameObject.SetActive(true);
		}
		if (currentSphere >= -1 && currentSphere < lastIndex) {
			spheresT[currentSphere+1].localScale = bigV;
			spheresT[currentSphere+1].gameObject.SetActive(true);
			bigSpheresR = spheresT[currentSphere+1].GetComponentsInChildren<Renderer>();
		
			
		}
		
		bigSpheresR = null;
		if (currentSphere >= -1 && currentSphere < lastIndex) bigSpheresR = spheresT[currentSphere+1].GetComponentsInChildren<Renderer>();
		
		if (currentSphere > 1) sphereS.ShowSmallObscure(true);
	}
	
	public virtual void  SetTravelTarget (){
		// This clamps only to the overall range; Trip handles the band edges.
		travelTarget = Mathf.Clamp( suggestedTarget, minDistance, furthestDistance);
	}
	
	public virtual void  Trip (){
		// Overshooting the band edge in the travel direction snaps to that edge and ends the trip,
		// and SmoothMove later calls Landed once the traveler catches up.
		if (stepDelta > 0 && suggestedTarget > currentMax) {
			travelTarget = currentMax;
			travelDirection = 1;
			ArrivedOnSphere ();
		} else   if (stepDelta < 0 && suggestedTarget < currentMin && currentSphere >= 0) {
			travelTarget = currentMin;
			travelDirection = -1;
			ArrivedOnSphere ();
		} else {
			travelDirection = (int)Mathf.Sign(stepDelta);
			SetTravelTarget ();
		}
		
		// Example: in band 50.394..66.306 a target of 58.35 gives 0.5.
		distanceFactor = (travelTarget - currentMin) / (currentMax - currentMin);
	}
	
	public virtual void  SyncToDistance (){
		// The factor comes from viewerT's world z measured against the base band, not the current
		// one.
		distanceFactor = (viewerT.position.z - minDistance) / (maxDistance - minDistance);
		
		if (currentSphere >= 0) sphereS.FadeSpheres(distanceFactor, bigSpheresR);
		if (!onSphere) musicS.FadeSphereMusic(distanceFactor);
		
		musicS.FadeInputTrack(stepDelta);
	}
	
	public virtual void  MoveViewer (  float stepAngle,  float previousAngle  ){
		
		// for when spin direction changes
		if (Mathf.Sign(stepAngle) != Mathf.Sign(previousAngle)) {
			if (Mathf.Abs(stepAngle) > 90f) {
				if (stepAngle < 0) stepAngle = 360 + stepAngle;
				else stepAngle -= 360;
			} else stepAngle *= -1;
		}
		
		if (tripping == true && dev == false) {
			if (stepAngle != previousAngle) {
				// Example: a step from 30 to 20 degrees gives stepDelta 10 and moves the target
				// 0.1 outward.
				stepDelta = previousAngle - stepAngle;
				
				suggestedTarget = travelTarget + stepDelta * speed;
				
				if (onSphere) LeaveSphere();
			}
			Trip();
		} else {
			
			float angleDelta = stepAngle - previousAngle;
			stillAngle += angleDelta;
			// Three full turns in one direction without tripping start a trip, but only for
			// indices 0 to 10.
			if (currentSphere > -1 && currentSphere < 11 && Mathf.Abs(stillAngle) > 1080) StartTrip();
			
			// At index 0 or below, or 11 or above, the spin also drives the limit fade, which only
			// rises past 720 degrees.
			if (currentSphere < 1 || currentSphere > 10) limitS.FadeScreen(currentSphere, stillAngle);
			
		}
	}
	
	public virtual void  NoInput (){
		musicS.SilenceInputTrack();
		
		// Halt is sent only when off a sphere and within indices 0 to 10; the input layer and the
		// limit fade are released either way.
		if (!onSphere && currentSphere > -1 && currentSphere < 11) uiS.Halt(travelDirection);
		
		limitS.FadeOff();
	}
}
