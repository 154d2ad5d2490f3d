/*
 * Tracks one pointer, either the mouse (inputId -1) or a touch finger, as an object placed where
 * the camera ray meets InputManager's input plane, and turns its press state into custom pointer
 * events. Each Update compares the current press state with the previous frame's and raycasts for
 * the object under the pointer. It then sends events in a fixed order: out and over, then down and
 * grab start, then pressed and grab update, then up, click and grab end. Grab handlers read this
 * handle's position and velocity. The handle registers with InputManager in Start and unregisters
 * in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FenvaLix
{
    public class InputHandle : MonoBehaviour
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 lastPosition;
        Vector3 currVelocity;
        Vector3 prevVelocity;

        /// <summary>
        /// Returns whichever of the last two per-frame velocities is larger, so one nearly still
        /// frame just before release does not cancel a throw.
        /// </summary>
        public Vector3 velocity
        {
            get
            {
                if (currVelocity.sqrMagnitude > prevVelocity.sqrMagnitude)
                    return currVelocity;
                return prevVelocity;
            }
        }

        /// <summary>
        /// -1 selects the mouse; any other value is matched against Touch.fingerId.
        /// </summary>
        public int inputId;

        public GameObject currentPointerObj;
        public GameObject lastPointerObj;
        public GameObject pointerDownObj;
        public GameObject grabbedObj;

        bool lastPointerPressed;
        bool pointerPressed;

        Vector3 inputPosition;
        Ray mouseRay;

        void Start()
        {
            // Calling Update once while started is still false sets lastPosition equal to
            // position, so the first velocity is not measured from the object's spawn point.
            InputManager.instance.AddInputHandle(this);
			Update();
	        started = true;
        }

        void OnDestroy()
        {
            InputManager.instance.RemoveInputHandle(this);
        }

        void OnDrawGizmos()
        {
            DebugExtension.DrawPoint(transform.position, IsPressed() ? Color.green : Color.yellow);
            if (currentPointerObj)
                DebugExtension.DrawPoint(currentPointerObj.transform.position, Color.blue);
            if (grabbedObj)
                DebugExtension.DrawCircle(grabbedObj.transform.position, Vector3.forward, Color.green);
            if (pointerDownObj)
                DebugExtension.DrawPoint(pointerDownObj.transform.position, Color.cyan);
            Gizmos.color = Color.white * 0.9f;
            Gizmos.DrawLine(mouseRay.origin, position);
        }

	    bool started;
	    bool forceReleased;
	    void Update()
        {
            lastPointerPressed = pointerPressed;
            pointerPressed = IsPressed();
			// After Release, the press is reported as false until the real input is lifted. That
			// produces one released frame and blocks new presses in the meantime.
			if (forceReleased && !pointerPressed) forceReleased = false;
			if (forceReleased) pointerPressed = false;


			bool pressedPointer = pointerPressed && !lastPointerPressed;
            bool releasedPointer = !pointerPressed && lastPointerPressed;

            inputPosition = GetPosition();
            mouseRay = Game.mainCamera.ScreenPointToRay(inputPosition);
			var hitObj = InputManager.instance.Raycast(mouseRay);

            // On the release frame, position and velocity are left unchanged, so the velocity
            // passed to OnEndGrab is the motion from before the release.
            if (!releasedPointer)
            {
                float distance;
                InputManager.inputPlane.Raycast(mouseRay, out distance);
                lastPosition = position;
                position = mouseRay.GetPoint(distance);
	            if (!started) lastPosition = position;
                prevVelocity = currVelocity;
                // A zero deltaTime, for example when paused, keeps the previous velocity instead
                // of dividing by zero.
                if (Time.deltaTime > 0)
                    currVelocity =
                        (position - lastPosition) /
                        Time.deltaTime;
            }
	        
			lastPointerObj = currentPointerObj;
			// Out and over fire only when the object under the pointer changes, not every frame.
			if (hitObj != lastPointerObj)
            {
                if (lastPointerObj)
                    ExecuteEvents.Execute<ICustomPointerOutEvent>(lastPointerObj, null, (obj, data) => obj.OnPointerOut(this));
                currentPointerObj = hitObj;
                if (currentPointerObj)
                    ExecuteEvents.Execute<ICustomPointerOverEvent>(currentPointerObj, null, (obj, data) => obj.OnPointerOver(this));
            }
            if (pressedPointer)
            {
                ExecuteEvents.Execute<ICustomPointerDownEvent>(currentPointerObj, null, (obj, data) => obj.OnPointerDown(this));
                pointerDownObj = currentPointerObj;
                // A press starts a grab only if nothing is grabbed yet and the object handles
                // ICustomPointerGrabEvent.
                if (!grabbedObj && ExecuteEvents.CanHandleEvent<ICustomPointerGrabEvent>(currentPointerObj))
                {
                    grabbedObj = currentPointerObj;
                    ExecuteEvents.Execute<ICustomPointerGrabEvent>(grabbedObj, null, (obj, data) => obj.OnStartGrab(this));
                }
            }

            if (pointerPressed)
            {
                ExecuteEvents.Execute<ICustomPointerPressEvent>(hitObj, null, (obj, data) => obj.OnPointerPressed(this));
				// Objects with grabOnPressed can also be grabbed by dragging onto them while the
				// pointer is held, unless InputManager.ignorePressedGrab is set.
				if (!InputManager.instance.ignorePressedGrab && !grabbedObj && ExecuteEvents.CanHandleEvent<ICustomPointerGrabEvent>(currentPointerObj) && currentPointerObj.GetComponent<ICustomPointerGrabEvent>().grabOnPressed)
				{
					grabbedObj = currentPointerObj;
					ExecuteEvents.Execute<ICustomPointerGrabEvent>(grabbedObj, null, (obj, data) => obj.OnStartGrab(this));
				}
				if (grabbedObj)
                    ExecuteEvents.Execute<ICustomPointerGrabEvent>(grabbedObj, null, (obj, data) => obj.OnUpdateGrab(this));
            }

            if (releasedPointer)
            {
                ExecuteEvents.Execute<ICustomPointerUpEvent>(currentPointerObj, null, (obj, data) => obj.OnPointerUp(this));
                // A click needs the release to happen over the same object that received the down
                // event.
                if (pointerDownObj == currentPointerObj)
                    ExecuteEvents.Execute<ICustomPointerClickEvent>(currentPointerObj, null, (obj, data) => obj.OnPointerClicked(this));
                if (grabbedObj)
                    ExecuteEvents.Execute<ICustomPointerGrabEvent>(grabbedObj, null, (obj, data) => obj.OnEndGrab(this));
                // grabbedObj is cleared on every release, even when no grab was active.
                grabbedObj = null;
            }

            // Touch handles destroy themselves once their finger is no longer listed; the mouse
            // handle (-1) stays.
            bool touchReleased = !IsPressed() && inputId != -1;

            if (touchReleased)
                DestroySelf();
        }

		public void Release()
		{
			forceReleased = true;
		}

        Vector3 GetPosition()
        {
            // Uses the screen position of the matching finger, or the mouse when this is the mouse
            // handle and no touch is active. Otherwise it keeps the last known position.
            for (int i = 0; i < Input.touchCount; i++)
            {
                t = Input.GetTouch(i);
                if (t.fingerId == inputId)
                    return t.position;
            }
            if(inputId == -1)
                if(Input.touchCount == 0)
                    return Input.mousePosition;
            return inputPosition;
        }

        public bool IsPressed()
        {
            if (inputId == -1)
                return Input.GetMouseButton(0);
            for (int i = 0; i < Input.touchCount; i++)
                if (Input.GetTouch(i).fingerId == inputId)
                    return true;
            return false;
        }

        Touch t;

        public void DestroySelf()
        {
            // Destruction is deferred until the end of the frame.
            StartCoroutine(DestroyNextFrame());
        }

        IEnumerator DestroyNextFrame()
        {
            yield return new WaitForEndOfFrame();
            Destroy(gameObject);
        }
    }
}
