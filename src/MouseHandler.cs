/*
 * Turns mouse and touch input into camera control: each frame Update expires the tap counter,
 * handles two-finger pinch zoom, then drives a look gesture on the CameraController through
 * BeginLook, UpdateLook and EndLook using offsets from a stored start point. Positions are divided
 * by screen size and scaled by the look gains. The start point in inputStartX and inputStartY is
 * rebased whenever the touch count changes, so the offsets don't jump. Taps in the bottom strip
 * count toward a camera mode switch, and a short click casts a ray to begin travel toward the hit
 * point.
 */
using UnityEngine;

public class MouseHandler : MonoBehaviour {
	public CameraController cameraController;
	public Camera cameraObject;

	private bool clicking;
	private bool zooming;
	public bool looking;
	private float clickStartTime;
	private float clickCount;
	private float clickCounterStartTime;
	/// <summary>
	/// Look start point in gained, normalized screen units; with the default gains X lies in [-1,
	/// 0] and Y in [0, 1].
	/// </summary>
	private float inputStartX, inputStartY;

	public float maxPitch = -Mathf.PI/3;
	public float minPitch = Mathf.PI/6;
	public float horizontalLookGain = -1;
	public float verticalLookGain = 1;
	public float lookBarHeight = 0.125f;
	public float clickLength = 0.5f;
	public float cameraSwitchTapWindow = 1.5f;
	public int cameraSwitchTapCount = 2;

	// for zooming in orthographic mode
	private float lowOrthoZoomLimit = 1.0f;
	private float highOrthoZoomLimit = 128;
	private float orthoZoomRate = 0.01f;

	// for zooming in perspective mode
	private float lowPersZoomLimit = 5f;
	private float highPersZoomLimit = 80f;
	private float PersZoomRate = 0.03f;

	private void Update () {
		if (clickCount > 0) {
			float elapsed = Time.time - clickCounterStartTime;
			// The count is zeroed only after the window since the first tap has passed, so after a
			// switch further taps push it past cameraSwitchTapCount and can't switch again until
			// then.
			if (elapsed > cameraSwitchTapWindow) clickCount = 0;
		}

		// On the first frame with two touches, the start is rebased onto the touch midpoint so the
		// two-finger look below begins from a zero offset.
		if (!zooming && Input.touchCount == 2) {
			float touch0X = Input.GetTouch(0).position.x;
			float touch0Y = Input.GetTouch(0).position.y;
			float touch1X = Input.GetTouch(1).position.x;
			float touch1Y = Input.GetTouch(1).position.y;
			inputStartX = horizontalLookGain * (touch0X + touch1X) / 2 / Screen.width;
			inputStartY = verticalLookGain * (touch0Y + touch1Y) / 2 / Screen.height;
		}

		if (Input.touchCount == 2) {
			zooming = true;

			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchOnePrevPos - touchZeroPrevPos).magnitude;
			float touchDeltaMag = (touchOne.position - touchZero.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			// Both projections are updated and clamped, size to [1, 128] and field of view to [5,
			// 80], so either mode keeps its zoom after switchMode. The difference is positive when
			// the fingers close: 300 last frame and 200 now gives 100, adding 1.0 to size and 3
			// degrees to field of view, which widens the view.
			cameraObject.orthographicSize = Mathf.Max (lowOrthoZoomLimit, Mathf.Min(highOrthoZoomLimit, cameraObject.orthographicSize + deltaMagnitudeDiff * orthoZoomRate));
			cameraObject.fieldOfView = Mathf.Max (lowPersZoomLimit, Mathf.Min(highPersZoomLimit, cameraObject.fieldOfView + deltaMagnitudeDiff * PersZoomRate));
		}

		if (Input.touchCount < 2) {
			// Leaving a pinch rebases the start onto the mouse position, as a press does, so the
			// remaining finger doesn't cause a jump.
			if (zooming) {
				zooming = false;
				inputStartX = Input.mousePosition.x / Screen.width;
				inputStartY = Input.mousePosition.y / Screen.height;
				inputStartX *= horizontalLookGain;
				inputStartY *= verticalLookGain;
			}
		}

		if (Input.GetMouseButtonDown(0) && !clicking) {
			clicking = true;
			clickStartTime = Time.time;
			inputStartX = Input.mousePosition.x / Screen.width;
			inputStartY = Input.mousePosition.y / Screen.height;
			inputStartX *= horizontalLookGain;
			inputStartY *= verticalLookGain;

			looking = true;
			cameraController.BeginLook(inputStartX, inputStartY);
			// With the default vertical gain of 1, this is a press in the bottom eighth of the
			// screen. The first such tap starts the window, and reaching exactly
			// cameraSwitchTapCount taps inside it switches mode.
			if (inputStartY < lookBarHeight) {
				if (clickCount == 0) clickCounterStartTime = Time.time;
				clickCount++;
				if (clickCount == cameraSwitchTapCount) {
					float elapsed = Time.time - clickCounterStartTime;
					if (elapsed < cameraSwitchTapWindow) {
						cameraController.switchMode();
					}
				}
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			if (looking) {
				float deltaX = horizontalLookGain * Input.mousePosition.x / Screen.width - inputStartX;
				float deltaY = verticalLookGain * Input.mousePosition.y / Screen.height - inputStartY;

				cameraController.EndLook(deltaX, deltaY);
			}

			clicking = false;
			looking = false;
			// Any press shorter than clickLength counts as a click and moves, even if the pointer
			// was dragged while looking.
			float elapsed = Time.time - clickStartTime;
			if (elapsed < clickLength) {
				Move();
			}
		}

		if (clicking && looking) {
			// Offsets are relative to the start: pressing at 25% of the width and now being at
			// 75%, with gain -1, gives deltaX = -0.75 - (-0.25) = -0.5.
			float deltaX = 0, deltaY = 0;
			if (Input.touchCount <= 1) {
				deltaX = horizontalLookGain * Input.mousePosition.x / Screen.width - inputStartX;
				deltaY = verticalLookGain * Input.mousePosition.y / Screen.height - inputStartY;
			}
			if (Input.touchCount == 2) {
				float touch0X = Input.GetTouch(0).position.x;
				float touch0Y = Input.GetTouch(0).position.y;
				float touch1X = Input.GetTouch(1).position.x;
				float touch1Y = Input.GetTouch(1).position.y;
				deltaX = horizontalLookGain * (touch0X + touch1X) / 2 / Screen.width - inputStartX;
				deltaY = verticalLookGain * (touch0Y + touch1Y) / 2 / Screen.height - inputStartY;
			}
			cameraController.UpdateLook (deltaX,deltaY);
		}
	}

	// Move to object under mouse cursore
	void Move() {
		var screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
		RaycastHit hit;
		Ray ray = cameraObject.ScreenPointToRay(screenPoint);
		// Only colliders on layer 8 within 50 units are hit; a miss leaves the camera as it is.
		int layerMask = 1 << 8;
		if (Physics.Raycast(ray, out hit, 50f, layerMask)) {
			cameraController.BeginTravelToward(hit.point);
		} 
	}
}
