/*
 * Turns touch or mouse input into two gestures: turning a dial and swiping between scenes. Update
 * routes input to HandleTouch for one pointer and HandleDualTouch for two; holding Space makes the
 * mouse act as a second finger. A single touch that starts near the dot, or any two-finger touch,
 * rotates the view. The rotation goes into the static currentAngle, and every
 * angleBtwnSecondarySwaps degrees it steps to the next or previous secondary view and plays a
 * tick. Other touches are swipes: while held they preview the transition, and on release they pick
 * an axis and set the static swipeDirection and swipeVector for one frame.
 */
using UnityEngine;
using System.Collections;

namespace talveria {

	public class SwipeManager : MonoBehaviour {		
		private Vector2 firstPressPos;
		private Vector2 secondPressPos;
		
		private Vector2 currentSwipe;

		public Camera cam;
		public Transform dot;

		public float minSwipeLength = 200f;
		private Touch t;
		private Touch t2;
		
		private bool isRotatingWithDot;
		private Vector2 baseDirection;
		private Vector2 currentDirection;
		public static float currentAngle = 0;
		private float baseAngle;
		private bool hasSwapped;
		public float angleBtwnSecondarySwaps = 4f;
		private float lastSwapAngle;
		
		public static Swipe swipeDirection;
		public static Vector3 swipeVector;
		
		private AudioSource ticks;
		private rotateProj rotProj;
		private rotateObj rotObj;
		private swapImage swapimg;
		private secondaries_gr swap2nd;
		private map_gr map;
		private dotcircle circle;
		private wobbleLine_gr wobble;

		void Start () {
			rotProj = FindObjectOfType<rotateProj>();
			rotObj = FindObjectOfType<rotateObj>();
			swapimg = FindObjectOfType<swapImage>();
			swap2nd = FindObjectOfType<secondaries_gr>();
			map = FindObjectOfType<map_gr>();
			circle = FindObjectOfType<dotcircle>();
			wobble = FindObjectOfType<wobbleLine_gr>();
			
			rotProj.rotToAngle(currentAngle);
			rotObj.rotAngle(currentAngle);
			lastSwapAngle = currentAngle;

			ticks = GetComponent<AudioSource>();
		}

		void Update() {
			DetectSwipe();
		}
		
		public void DetectSwipe () {
			if(Input.touches.Length > 1){
				
				// Only the first two touches are read, and the phase passed on is the second
				// touch's, so a rotation begins when the second finger lands.
				t = Input.GetTouch(0);
				t2 = Input.GetTouch(1);
				
				// The screen position has z 0, so adding Vector3.forward asks ScreenToWorldPoint
				// for the point one unit in front of the camera.
				HandleDualTouch( cam.ScreenToWorldPoint( (Vector3)t.position + Vector3.forward ), cam.ScreenToWorldPoint( (Vector3)t2.position +  Vector3.forward ), t2.phase);
				
			}else if (Input.touches.Length > 0) {
				
				t = Input.GetTouch(0);
				
				Vector3 touchPos = (Vector3)t.position + Vector3.forward;
				Vector3 worldPos = cam.ScreenToWorldPoint(touchPos);

				HandleTouch(worldPos, t.phase);
			} else if(Input.touchCount == 0) {
				
				if(Input.GetKey(KeyCode.Space)){
					if (Input.GetMouseButtonDown(0)) {
						// This object's position stands in for the first finger and the mouse for
						// the second.
						HandleDualTouch(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward), TouchPhase.Began );
					}
					if (Input.GetMouseButton(0)) {
						HandleDualTouch(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward), TouchPhase.Moved);
					}
					if (Input.GetMouseButtonUp(0)) {
						HandleDualTouch(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward), TouchPhase.Ended);
					}
				}else{
					if (Input.GetMouseButtonDown(0)) {
						HandleTouch(cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward), TouchPhase.Began);
					}
					// GetMouseButton is also true on the frame the button goes down, so a Moved
					// call follows Began in that same frame.
					if (Input.GetMouseButton(0)) {
						HandleTouch(cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward), TouchPhase.Moved);
					}
					if (Input.GetMouseButtonUp(0)) {
						HandleTouch(cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward), TouchPhase.Ended);
					}
				}
			} 
		}

		void HandleTouch(Vector3 worldPos, TouchPhase phase) {

			if (phase == TouchPhase.Began ) {
				
				// this sees if the touch hit the dot
					if( Vector2.Distance((Vector2)cam.WorldToScreenPoint( dot.position ), (Vector2)Input.mousePosition) < 30 ){
						// The dot counts as hit within 30 screen pixels of its projected position.
						isRotatingWithDot = true;
						
						// get the angle from the dot
						baseDirection = transform.position - worldPos;
						// Rotation is measured relative to the angle held at grab time, so the
						// view does not jump to the finger.
						baseAngle = currentAngle;
						swipeDirection = Swipe.None;
					}
				
				firstPressPos = new Vector2(worldPos.x,worldPos.y);
				swipeDirection = Swipe.None;
			}
				
			if (phase == TouchPhase.Moved) {
				if(isRotatingWithDot){
					
					// get effective rotation
					currentDirection = transform.position - worldPos;
					// GetAngleIgnoreZ returns -180..180, so adding 360 keeps the sum positive
					// before the modulo; for example 350 + 20 + 360 = 730, and 730 % 360 = 10.
					currentAngle = (baseAngle + GetAngleIgnoreZ(baseDirection, currentDirection) + 360) % 360;
					
					rotProj.rotToAngle(currentAngle);
					// The ±2 degree jitter goes only to rotObj; currentAngle keeps the exact
					// value.
					rotObj.rotAngle(currentAngle + UnityEngine.Random.Range(-2f,2f)); // movement effect

					// swap secondaries
					if (Mathf.DeltaAngle(currentAngle, lastSwapAngle) > angleBtwnSecondarySwaps ){

						// The angle has dropped more than the threshold since the last swap; for
						// example, lastSwapAngle 20 and currentAngle 15 differ by 5 > 4, so the
						// next view is shown.
						swap2nd.swapNext();
						lastSwapAngle = currentAngle;
						ticks.pitch = UnityEngine.Random.Range(0.98f,1f);
						ticks.PlayOneShot(ticks.clip);
						
					} else if (Mathf.DeltaAngle(currentAngle, lastSwapAngle) < -angleBtwnSecondarySwaps ){

						swap2nd.swapPrev();
						lastSwapAngle = currentAngle;
						ticks.pitch = UnityEngine.Random.Range(0.98f,1f);
						ticks.PlayOneShot(ticks.clip);
						
					}
					
					// overlay the 2D dot tracker
					circle.SetAlpha();
					
				
					// Points the dot's parent at the touch within its own z plane, with world -Z
					// as its up axis.
					dot.parent.LookAt(new Vector3(worldPos.x, worldPos.y, dot.parent.position.z), -Vector3.forward);
		
				}else{
					// get swipe vector
					secondPressPos = new Vector2(worldPos.x,worldPos.y);
					// The Vector3 is narrowed into the Vector2 field, which drops z.
					currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

					// trigger transition effects
					if(currentSwipe.magnitude > minSwipeLength*0.3f){
						// Only the dominant axis drives the preview, so a diagonal drag moves
						// along one axis.
						if(Mathf.Abs(currentSwipe.x) > Mathf.Abs(currentSwipe.y)){
							swapimg.adaptRotDuringHold( Vector3.left * currentSwipe.x );
						}else{
							swapimg.adaptRotDuringHold( -Vector3.up * currentSwipe.y );
						}
					}
				}
			}
				
			if (phase==TouchPhase.Ended) {
				
				// release rotation lock if that's what was going on in the first place
				if(isRotatingWithDot){
					isRotatingWithDot = false;
				}else{
					
					// released touch
					secondPressPos = new Vector2(worldPos.x,worldPos.y);
					
					//create vector from the two points
					currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
					
					//Check if Vector is long enough
					if(currentSwipe.magnitude < minSwipeLength){
						// abort swipe
						swipeDirection = Swipe.None;
						// Undoes the hold preview when the swipe is too short.
						swapimg.resetRot();
						return;
					}
					
					// After normalizing, a swipe matches an axis only if the other component is
					// between -0.5 and 0.5, which is within 30 degrees of that axis; a swipe
					// between 30 and 60 degrees matches none and leaves swipeDirection None.
					currentSwipe.Normalize();
					
					if(currentSwipe.y > 0  && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
						swipeDirection = Swipe.Up;
						swipeVector = Vector3.up;
					}
					if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
						swipeDirection = Swipe.Down;
						swipeVector = Vector3.down;
					}
					if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
						swipeDirection = Swipe.Left;
						swipeVector = Vector3.left;
					}
					if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
						swipeDirection = Swipe.Right;
						swipeVector = Vector3.right;
					}
					
					// The coroutine is started by its name string, so renaming the method breaks
					// this call silently.
					StartCoroutine("resetSwipeNextFrame");
				}
			}
		}	
		
		/// <summary>
		/// Swaps at once, then clears the statics after one frame so other scripts can read the
		/// swipe during the frame it happened.
		/// </summary>
		IEnumerator resetSwipeNextFrame () {

				// execute swipe
				swapPics(swipeVector);
				
				yield return null;
				
				swipeDirection = Swipe.None;
				swipeVector = Vector3.zero;
		}
		
		private void swapPics(Vector3 vect){
			if (!swapimg.canSwap) return;
			wobble.reset();
			swapimg.swap(vect, map.getNextTex(vect));
		}
		
		void HandleDualTouch(Vector3 worldPos, Vector3 worldPos2, TouchPhase phase) {

				// Z is zeroed so the angle between finger directions is measured in the XY plane.
				worldPos = new Vector3(worldPos.x, worldPos.y,0);
				worldPos2 = new Vector3(worldPos2.x, worldPos2.y,0);

				if (phase == TouchPhase.Began) {

					// get the angle from the dot
					baseDirection = worldPos2-worldPos;
					// Direction runs from the first point to the second; later frames compare
					// against this base.
					baseAngle = currentAngle;
					swipeDirection = Swipe.None;
					
				}
				
				if (phase == TouchPhase.Moved) {
				
					// get effective rotation
					currentDirection = worldPos2-worldPos;
					currentAngle = (baseAngle + GetAngleIgnoreZ(baseDirection, currentDirection) + 360) % 360;
				
					rotProj.rotToAngle(currentAngle);
					rotObj.rotAngle(currentAngle + UnityEngine.Random.Range(-2f,2f)); // movement effect

					// overlay the 2D dot tracker
					dot.parent.LookAt(new Vector3(worldPos2.x, worldPos2.y, dot.parent.position.z), -Vector3.forward);
	
					// swap secondaries
					if (Mathf.DeltaAngle(currentAngle, lastSwapAngle) > angleBtwnSecondarySwaps ){

						swap2nd.swapNext();
						lastSwapAngle = currentAngle;
						ticks.pitch = UnityEngine.Random.Range(0.98f,1f);
						ticks.PlayOneShot(ticks.clip);
						
					} else if (Mathf.DeltaAngle(currentAngle, lastSwapAngle) < -angleBtwnSecondarySwaps ){

						swap2nd.swapPrev();
						lastSwapAngle = currentAngle;
						ticks.pitch = UnityEngine.Random.Range(0.98f,1f);
						ticks.PlayOneShot(ticks.clip);
						
					}
					
					circle.SetAlpha();
					
				}
		}

		/// <summary>
		/// Vector3.Angle is unsigned (0..180), so the sign comes from the z of the 2D cross
		/// product. For v1 (1,0) and v2 (0,1) the result is +90; for v2 (0,-1) it is -90.
		/// Mathf.Sign(0) is 1, so vectors on one line count as positive.
		/// </summary>
		private static float GetAngleIgnoreZ(Vector3 v1, Vector3 v2) {
			var perpDot = Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
			return Vector3.Angle(v1, v2) * perpDot;
		}

	}

}
