/*
 * Turns mouse or first-touch drags into rotation around a rotator's screen-space centre. On press
 * it records the start angle and starts a trip. While input is held it spins the rotator by each
 * frame's angle change, passes the new and previous angles to trips_LC.MoveViewer and
 * handle_LC.TouchTitle, and then stores the new angle as previous. On release it tells the trip
 * there is no input.
 */
using UnityEngine;


[System.Serializable]
public class orbit_LC : MonoBehaviour {
	
	public trips_LC tripS;
	public handle_LC handleS;
	public Transform rotatorT;
	private Quaternion originalRotation;
	private float startAngle;
	private float previousAngle;
	private float angle;
	private bool tripping;
	private bool started;
	private bool previousAxisInput;
	private bool axisInputStarted;
	private bool axisInputStopped;
	private bool axisInput;
	private Vector2 axisV;
	
	// Use this for initialization
	public virtual void  Start (){
		originalRotation = rotatorT.rotation;
	}

	public virtual void  Update (){
		if (Input.GetMouseButtonDown(0) || axisInputStarted) InputIsDown();
		if (Input.GetMouseButton(0) || axisInput) InputIsHeld();
		if (Input.GetMouseButtonUp(0) || axisInputStopped) InputIsUp();
	}
	
	public virtual void  InputIsDown (){
		Vector3 inputPosV = GetInput();
		originalRotation = rotatorT.rotation;
		Vector3 centerV = Camera.main.WorldToScreenPoint(rotatorT.position);
		Vector3 offsetV = inputPosV - centerV;
		// Atan2(x, y) measures clockwise from screen up, in -180..180: a point straight right of
		// centre gives 90, straight left gives -90.
		startAngle = Mathf.Atan2(offsetV.x, offsetV.y) * Mathf.Rad2Deg;
		previousAngle = startAngle;
		tripS.StartTrip();
	}
	
	public virtual void  InputIsHeld (){
		GetAngle();
		tripS.MoveViewer(angle, previousAngle);
		started = handleS.TouchTitle(angle, previousAngle);
		// This must come after both calls, which compare the new angle against the old previous
		// one.
		previousAngle = angle;
	}
	
	public virtual void  InputIsUp (){
		tripS.NoInput();
	}
	
	public virtual void  GetAngle (){
		Vector3 inputPosV = GetInput();
		originalRotation = rotatorT.rotation;
		Vector3 centerV = Camera.main.WorldToScreenPoint(rotatorT.position);
		Vector3 offsetV = inputPosV - centerV;
		angle = Mathf.Atan2(offsetV.x, offsetV.y) * Mathf.Rad2Deg;
		float angleDelta = angle - previousAngle;
		// The rotator turns by the same delta the pointer swept around its centre, keeping it
		// under the finger.
		float newZ = rotatorT.eulerAngles.z + angleDelta;
		rotatorT.eulerAngles = rotatorT.eulerAngles.With( z: newZ );
	}
	
	public virtual Vector3 GetInput (){
		Vector3 input;
		input = new Vector3();
		
		input = Input.mousePosition;
		// A touch replaces the mouse position, and only the first touch is read.
		if (Input.touchCount > 0) input = (Vector3)Input.GetTouch(0).position;
		return input;
	}
}
