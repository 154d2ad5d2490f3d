using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Neighbor
{

public class CursorEvent {
	public GameObject obj;
	public string message;
	public CursorEvent(GameObject o, string m){
		obj=o;
		message=m;
	}
}

public class Cursor : MonoBehaviour
{
	public static Cursor main;
	//cursor game object
	public GameObject screenCursor;
	
	public bool alwaysForceScreenSpace;
	public bool screenSpace;
	
	[NonSerialized]
	[HideInInspector]
	public Vector3 screenPosition;
	
	[NonSerialized]
	[HideInInspector]
	public int mask;

	protected bool haveButton;
	protected int screenSpaceLockCount;
	//events that are fired off while firing off events on objects can cause crashes. so we queue them.
	protected Queue<CursorEvent> events;

	/// <summary>
	/// The object currently under the cursor and the object the button was pressed on.
	/// OnCursorUpAsButton is only sent when the button is released over the same object it was pressed on.
	/// </summary>
	protected GameObject hoverObject;
	protected GameObject activeObject;

	//returns true if a button is pressed
	public bool buttonDown{
		get{
			return haveButton;
		}
	}
	
	//position of the cursor -- not its on-screen position!
	//the on-screen position is screenPosition
	public Vector3 position{
		get{
			return this.gameObject.transform.position;
		}
		set{
			this.gameObject.transform.position = value;
			screenPosition = NeighborCamera.main.WorldToViewportPoint(value);
		}
	}

	public void Awake(){
		if (!Cursor.main) {
			Cursor.main = this;
		}
		screenPosition=new Vector3(0.5f, 0.5f, 0);
		events=new Queue<CursorEvent>();

		mask = ~(1 << LayerNames.IgnoreRaycast);
	}
	
	void Start() {
		EventManager.AddEventListener("disable-cursor", OnDisableCursor);
		EventManager.AddEventListener("enable-cursor", OnEnableCursor);
	}
	
	void OnDisableCursor() {
		
	}
	
	void OnEnableCursor() {
		
	}
	
	//center cursor into screen
	public void Center(){
		screenPosition = new Vector3(0.5f, 0.5f, NeighborCamera.main.WorldToViewportPoint(transform.position).z);
		transform.position = NeighborCamera.main.ViewportToWorldPoint(screenPosition);
	}
	
	public void FixedUpdate(){
		while(events.Count>0){
			CursorEvent ev=events.Dequeue();
			if(ev.obj != null)
				ev.obj.SendMessage(ev.message, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void LateUpdate() {
		Vector3 cursorPos;

		GameObject cursorObject=null;

		if(InputManager.activeInputSource == InputManager.InputSource.Mouse) {
			cursorPos = screenPosition = NeighborCamera.main.ScreenToViewportPoint(Input.mousePosition);
		} else if(InputManager.activeInputSource == InputManager.InputSource.Touch) {
			if(Input.touchCount == 0)
				return;
			Vector2 newPosition = Input.GetTouch(0).position;
			newPosition = NeighborCamera.main.ScreenToViewportPoint(newPosition);
			cursorPos = screenPosition = newPosition;
		} else {
			return;
		}
		
		ScreenLayer.main.UpdateElements(false);
		ScreenHit screenHit;
		if(ScreenManager.main.Raycast(cursorPos, out screenHit)) {
			cursorObject = screenHit.trigger.gameObject;
		}

		if(cursorObject == null) {
			//raycast for the world
			Ray r=NeighborCamera.main.ViewportPointToRay(cursorPos);
			RaycastHit hit;
			if (Physics.Raycast (r, out hit, Mathf.Infinity, mask)) {
				cursorObject = hit.collider.gameObject;
				//move to the raycast point
				transform.position=hit.point;
			} else {
				//just place it in the middle of nowhere
				transform.position = r.origin + r.direction * Vector3.Distance(r.origin, transform.position);
			}
		}
		
		if(cursorObject) {
			if(!hoverObject) {
				Dispatch(cursorObject, "OnCursorEnter");
			} else if (hoverObject == cursorObject) {
				Dispatch(cursorObject, "OnCursorOver");
			} else {
				Dispatch(hoverObject, "OnCursorExit");
				Dispatch(cursorObject, "OnCursorEnter");
			}
			hoverObject = cursorObject;
		} else {
			//leaving any previous hover object
			if(hoverObject) {
				//hover object no longer active
				Dispatch(hoverObject, "OnCursorExit");
			}
			hoverObject = null;
		}
		
		if(CursorDebug.main != null) {
			CursorDebug.main.hoverObject = hoverObject;
		}

		bool uses_button = InputManager.main.PointerButtonDown;
		if(activeObject && haveButton) {
			if(uses_button) {
				Dispatch(activeObject, "OnCursorDrag");
			} else {
				Dispatch(activeObject, "OnCursorUp");
				if(activeObject == hoverObject) {
					Dispatch(activeObject, "OnCursorUpAsButton");
				}
				activeObject = null;
			}
		} else if(hoverObject && uses_button && !haveButton) {
			//newly down
			activeObject = hoverObject;
			Dispatch(activeObject, "OnCursorDown");

			if(CursorDebug.main != null) {
				CursorDebug.main.cursorDownObject = activeObject;
			}
		}
		haveButton = uses_button;
		
		if(DebugManager.main.Debug) {
			Vector3 drawingOffset = Vector3.one * 0.02f;
			drawingOffset.x /= NeighborCamera.main.aspect;
			DebugUtils.DrawScreenLineNormalized(cursorPos - drawingOffset, cursorPos + drawingOffset, Color.yellow);
			drawingOffset = Vector3.one * 0.02f;
			drawingOffset.x *= -1.0f;
			drawingOffset.x /= NeighborCamera.main.aspect;
			DebugUtils.DrawScreenLineNormalized(cursorPos - drawingOffset, cursorPos + drawingOffset, Color.yellow);
		}
	}

	public void Dispatch(GameObject obj, string message){
		events.Enqueue(new CursorEvent(obj, message));
	}
	
	public void EnterScreenSpace(){
		screenSpaceLockCount++;
		UpdateScreenSpaceSetting();
	}
	
	public void ExitScreenSpace(){
		screenSpaceLockCount--;
		UpdateScreenSpaceSetting();
	}

	public void SetClickedObject(GameObject obj){
		activeObject = hoverObject = obj;
		haveButton = true;
	}

	protected void UpdateScreenSpaceSetting() {
		if(alwaysForceScreenSpace) {
			screenSpace=true;
			return;
		}
		if(screenSpaceLockCount>0) {
			screenSpace=true;
		} else {
			screenSpace=false;
		}
		
		if(screenSpaceLockCount<0)
			screenSpaceLockCount=0;
	}
}
}
