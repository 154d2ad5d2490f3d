using UnityEngine;
using System;

namespace Neighbor
{
	public class InputManager: MonoBehaviour {
		public static InputManager main;
		public static bool debugMode;
		public Texture2D cursorTexture;
		public Texture2D cursorMouseDownTexture;
		public Vector2 cursorHotpointOffset=Vector2.zero;
		public MouseCursorState startingCursorState = MouseCursorState.GameCursor;

		[NonSerialized]
		[HideInInspector]
		public bool dialogMode;

		public enum InputSource { Mouse, Touch }

		public static InputSource activeInputSource = InputSource.Touch;


		int timeScaleLevel;
		float mouseStateLastUpdatedTime;
		MouseState mouseState;

		float lastClickTime;
		private float minClickTime = 0.25f;

		float storedSoundVolume;
		bool pointerButtonCleared;

		void Awake() {
			if(main) {
				throw new Exception("You should only have one InputManager in the scene");
			}
			main=this;
			// iPad uses touch input source, but won't have it recognized if running
			// this in the editor.
			#if UNITY_IPHONE
			activeInputSource = InputSource.Touch;
			#else
			if(Application.platform == RuntimePlatform.Android
				|| Application.platform == RuntimePlatform.IPhonePlayer) {
				activeInputSource = InputSource.Touch;
			} else {
				activeInputSource = InputSource.Mouse;
			}
			#endif
			UpdateMouseState();
		}

		void Start() {
			EventManager.AddEventListener("actor-start-conversation", () => {
				dialogMode = true;
			});
			EventManager.AddEventListener("end-conversation", () => {
				StartCoroutine(TimeUtils.DelayOneFrame(() => {
					dialogMode = false;
				}));
			});
	
			EventManager.AddEventListener("disable-cursor", () => {
				InputManager.main.CurrentMouseState.CursorState = MouseCursorState.Hide;
			});
			
			EventManager.AddEventListener("enable-cursor", () => {
				InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
			});
		}

		public void Update() {
			if(DebugManager.main.Debug) {
				if(Input.GetKeyUp(KeyCode.L)) {
					if(InputManager.main.CurrentMouseState.CursorState == MouseCursorState.GameCursor) {
						InputManager.main.CurrentMouseState.CursorState = MouseCursorState.SystemCursor;
					} else {
						InputManager.main.CurrentMouseState.CursorState = MouseCursorState.GameCursor;
					}
				}
				if(Input.GetKeyUp(KeyCode.F)) {
					if(timeScaleLevel==0) {
						timeScaleLevel=1;
						Time.timeScale=7;
					} else {
						timeScaleLevel = 0;
						Time.timeScale=1;
					}					
				}
				if(Input.GetKeyUp(KeyCode.S)) {
					if(timeScaleLevel==0) {
						timeScaleLevel=-1;
						Time.timeScale=0.1f;
					} else {
						timeScaleLevel=0;
						Time.timeScale=1;
					}
				}
			}
			if(PointerButtonJustClicked) {
				EventManager.TriggerEvent("player-woke-up");
			}
		}
		void LateUpdate() {
			// Have to wait until after the first frame on the mouse/touch state
			// to avoid clicking being registered multiple times.
			if(pointerButtonCleared) {
				if(activeInputSource == InputSource.Mouse && !Input.GetMouseButton(0)) {
					pointerButtonCleared = false;
				} else if(activeInputSource == InputSource.Touch && Input.touchCount == 0) {
					pointerButtonCleared = false;
				}
			}
		}

		protected void OnGUI() {
			if(Cursor.main == null || (mouseState.CursorState != MouseCursorState.GameCursor) || activeInputSource != InputSource.Mouse) {
				return;
			}

			Texture2D currentCursor = null;
			float cursorX = Cursor.main.screenPosition.x * NeighborCamera.main.pixelWidth;
			float cursorY = Cursor.main.screenPosition.y * NeighborCamera.main.pixelHeight;

			if(CurrentMouseState.down && cursorMouseDownTexture != null) {
				currentCursor = cursorMouseDownTexture;
			} else if(cursorTexture != null) {
				currentCursor = cursorTexture;
			}

			if(currentCursor != null) {
				GUI.DrawTexture(
				new Rect(cursorX - cursorHotpointOffset.x, 
				         NeighborCamera.main.pixelHeight - cursorY - cursorHotpointOffset.y, 
				         currentCursor.width, 
				         currentCursor.height),
				         currentCursor);
			}
		}

		public MouseState CurrentMouseState {
			get {
		 		if(Time.time > mouseStateLastUpdatedTime) {
					UpdateMouseState();
				}
				return mouseState;
			}
		}


		private void UpdateMouseState() {
			if(mouseState == null) {
				mouseState = new MouseState();
				mouseState.position = Vector3.zero;
				mouseState.CursorState = startingCursorState;
			}
			if(activeInputSource != InputSource.Mouse) {
				return;
			}
			mouseStateLastUpdatedTime = Time.time;
			mouseState.justClicked = mouseState.justReleased = false;
			if(!pointerButtonCleared && !mouseState.down && Input.GetMouseButton(0) && Time.time - lastClickTime >= minClickTime) {
				lastClickTime = Time.time;
				mouseState.justClicked = true;
			} else if(mouseState.down && !Input.GetMouseButton(0)) {
				mouseState.justReleased = true;
			}

			if(mouseState.justClicked) {
				mouseState.down = true;
			}

			if(mouseState.justReleased) {
				mouseState.down = false;
			}

			mouseState.position = Input.mousePosition;
		}

		public bool PointerButtonJustClicked {
			get {
				if(pointerButtonCleared) {
					return false;
				}
				// We handle checking for the right mouse/touch state here.
				if(activeInputSource == InputSource.Mouse) {
					return mouseState.justClicked;
				} else if(activeInputSource == InputSource.Touch) {
					if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
						return true;
					}
				}

				return false;
			}
		}

		public bool PointerButtonJustReleased {
			get {
				if(pointerButtonCleared) {
					return false;
				}
				// We handle checking for the right mouse/touch state here.
				if(activeInputSource == InputSource.Mouse) {
					return mouseState.justReleased;
				} else if(activeInputSource == InputSource.Touch) {
					return (Input.touchCount > 0 && ( Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled ));
				}

				return false;
			}
		}
		
		public bool PointerButtonDown {
			get {
				if(pointerButtonCleared) {
					return false;
				}
				if(activeInputSource == InputSource.Mouse) {
					return mouseState.down;
				} else if(activeInputSource == InputSource.Touch) {
					return (Input.touchCount > 0 && ( Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved ));
				}
				
				
				return false;
			}
		}

		public void ClearPointerButton() {
			pointerButtonCleared = true;
			// Reset state of mouse.
			mouseState.down = false;
			mouseState.justReleased = false;
			mouseState.justClicked = false;
		}

	}

	public class MouseState {
		public Vector3 position;
		public bool justClicked;
		public bool justReleased;
		public bool down;

		MouseCursorState cursorState;
		public MouseCursorState CursorState {
			get {
				return cursorState;
			}
			set {
				cursorState = value;
				switch(cursorState) {
					case MouseCursorState.Hide:
						if(Cursor.main != null) {
							Cursor.main.enabled = false;
						}
						break;
					case MouseCursorState.SystemCursor:
						UnityEngine.Cursor.visible = true;
						if(Cursor.main != null) {
							Cursor.main.enabled = false;
						}
						break;
					case MouseCursorState.GameCursor:
						UnityEngine.Cursor.visible = false;
						if(Cursor.main != null) {
							Cursor.main.enabled = true;
						}
						break;
				}
			}
		}
	}
}
