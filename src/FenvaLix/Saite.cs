/*
 * Turns crossings of a cord by pointers and listed bodies into plucks with sound. UpdateInput
 * records which side of the cord each pressed, non-grabbing input and each manual rigidbody is on,
 * and a side change since last frame triggers a pluck sized by the fastest crossing velocity. A
 * pluck touches the cord, kicks the handle and starts a clip chosen by how far the cord start has
 * moved down. Running clips are swapped when that choice changes. A loop sound follows cord length
 * changes, and a release sound plays on the frame the handle is let go.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix {
	public class Saite : MonoBehaviour {
		private Cord _cord;
		public Cord cord {
			get {
				if (!_cord) {
					_cord = GetComponentInChildren<Cord>();
				}
				return _cord;
			}
		}

		public GameObject cordAttachment;

		public List<SoundDefinition> sounds;

		public List<SoundInstance> soundInstances;

		public CordHandle handle;

		private List<int> currentInputIds = new List<int>();
		private Dictionary<int, int> currentPos = new Dictionary<int, int>();
		private List<int> lastInputIds = new List<int>();
		private Dictionary<int, int> lastPos = new Dictionary<int, int>();
		private Dictionary<int, Vector2> currentVelocity = new Dictionary<int, Vector2>();
		
		internal float lastInputTime;
		private float yDistance = 0.5f;
		
		public SoundDefinition releaseSound;
		public SoundDefinition loopSound;

		private SoundInstance loopSoundInstance;
		private SoundInstance releaseSoundInstance;

		private float minAmplitude = 0.2f;
		private float maxAmplitude = 0.4f;
		private Vector3 speed = Vector3.zero;
		public List<Rigidbody2D> manualInputObjs;

		/// <summary>
		/// Fraction of the largest pluck amplitude the cord currently has; cord amplitude 0.2 gives
		/// 0.5.
		/// </summary>
		public float normalizedAmplitude => cord.amplitude / maxAmplitude;

		internal float normalizedPitch;

		void Start() {

			
			startElementStartPos = cord.cordStart.transform.position;
		}

		void OnEnable () {
			loopSoundInstance = loopSound.Play(gameObject, 1, 1);
			loopSoundInstance.normalizedVolume = 0;
		}

		void OnDisable () {
			if (loopSoundInstance) {
				loopSoundInstance.StopAndDestroy();
			}
		}

		void Update () {
			// Update input
			UpdateInput(); 
			UpdateLoopSound();
			UpdatePlayStringSound();
			UpdateReleaseSound();
		}

		void UpdateInput() {
			// Swaps the current and last buffers instead of allocating, so current can be refilled
			// while last keeps the previous frame's data.
			var tmpLastPos = lastPos;
			lastPos = currentPos;
			currentPos = tmpLastPos;

			var tmpLastInputIds = lastInputIds;
			lastInputIds = currentInputIds;
			currentInputIds = tmpLastInputIds;

			currentInputIds.Clear();
			currentPos.Clear();
			currentVelocity.Clear(); 

			for (int i = 0; i < InputManager.instance.inputHandleIds.Count; i++) {
				InputHandle inputHandle = InputManager.instance.GetInputHandle(InputManager.instance.inputHandleIds[i]);
				if (!inputHandle.IsPressed()) {
					continue;
				}

				// Ignore obj grabbing the string
				if (inputHandle.grabbedObj) {
					continue;
				}
				
				currentPos.Add(inputHandle.inputId, cord.GetPointSide(inputHandle.position));
				currentVelocity.Add(inputHandle.inputId, inputHandle.velocity);
				currentInputIds.Add(inputHandle.inputId);
			}

			for (int i = 0; i < manualInputObjs.Count; i++) {
				// Each manual object gets an id from its list slot (-2, -3, …), so the same object
				// keeps the same id from frame to frame.
				int id = -2 - i;
				currentPos.Add(id, cord.GetPointSide(manualInputObjs[i].transform.position));
				currentVelocity.Add(id, manualInputObjs[i].velocity * 10);
				currentInputIds.Add(id);
			}

			inputSideChanged = false;
			speed = Vector3.zero;
			for (int i = 0; i < currentInputIds.Count; i++) {
				int id = currentInputIds[i];
				// A crossing needs the id in both frames, with different sides that are both
				// nonzero; the fastest one wins, e.g. velocities of magnitude 3 and 5 leave speed
				// at 5.
				if (lastInputIds.Contains(id) && lastPos[id] != 0 && currentPos[id] != 0 && lastPos[id] != currentPos[id] && currentVelocity[id].sqrMagnitude > speed.sqrMagnitude) {
					inputSideChanged = true;
					speed = currentVelocity[id];
				}
			}
		}

		void UpdateLoopSound() {
			// Target volume follows the absolute rate of cord length change, clamped to 0..1, and
			// is 0 while the extension is negative; pitch rises from 0 at extension 0 to 1 at 0.8.
			float t = Mathf.InverseLerp(0, 1, Mathf.Abs(cord.cordLengthChangeSpeed));
			if (cord.normalizedCordExtension < 0) {
				t = 0;
			}
			
			loopSoundInstance.normalizedVolume = Mathf.Lerp(loopSoundInstance.normalizedVolume, t, Time.deltaTime * 6);
			loopSoundInstance.normalizedPitch = Mathf.InverseLerp(0, 0.8f, cord.normalizedCordExtension);
		}

		void UpdatePlayStringSound() {
			// Pitch is 1 with the cord start at its starting height and 0 once it has moved
			// yDistance (0.5) down; 0.25 down gives 0.5.
			normalizedPitch = Mathf.InverseLerp(
				-yDistance,
				0,
				cord.cordStart.transform.position.y - startElementStartPos.y
				);
			
			// Clamped fraction of the way, in y, from the first to the last cord child at which
			// the height orthographicSize + 0.1 lies.
			cord.waveStart = Mathf.InverseLerp(
				cord.transform.GetChild(0).position.y, 
				cord.transform.GetChild(cord.transform.childCount - 1).position.y, 
				Game.mainCamera.orthographicSize + 0.1f
				);

			var soundDef = GetSound(normalizedPitch);

			if (inputSideChanged) {
				lastInputTime = Time.time;

				// Speed 5 gives normalizedSpeed 0.5, amplitude 0.3 and volume 0.5; speeds of 10 or
				// more give the full 0.4 amplitude.
				float normalizedSpeed = Mathf.InverseLerp(0, 10, speed.magnitude);
				float amplitude = Mathf.Lerp(minAmplitude, maxAmplitude, normalizedSpeed);
				cord.Touch(amplitude);
				
				handle.body.AddForce(Random.onUnitSphere * 6 * speed.magnitude);
				InputManager.instance.ignorePressedGrab = true;

				
				float volume = Mathf.Lerp(
					0, 1,
					normalizedSpeed
				);
				var instance = soundDef.Play(gameObject, volume, 1);
				soundInstances.Add(instance);
			}

			// Walks backwards so RemoveAt does not shift entries still to be visited; instances
			// that no longer exist are dropped.
			for (int i = soundInstances.Count - 1; i >= 0; i--) {

				if (soundInstances[i] == null) {
					soundInstances.RemoveAt(i);
				} else {
					// Check pitch
					if (soundInstances[i].definition != soundDef) {
						// The replacement clip resumes at the old clip's playback time so the note
						// carries on; if that time lies past the new clip's end, the new instance
						// is stopped right away, and the old one is stopped in either case.
						float time = soundInstances[i].audio.time;
						var instance = soundInstances[i];
						soundInstances[i] = soundDef.Play(gameObject, soundInstances[i].normalizedVolume, 1);
						if (time < soundInstances[i].audio.clip.length) {
							soundInstances[i].audio.time = time;
						} else {
							soundInstances[i].StopAndDestroy();
						}
						instance.StopAndDestroy();
					}
				}
			}
		}

		private bool isHandleGrabbed;
		private bool prevIsHandleGrabbed;
		private Vector3 startElementStartPos;

		void UpdateReleaseSound() {
			// Comparing with last frame's grab state catches the single frame on which the handle
			// is released.
			prevIsHandleGrabbed = isHandleGrabbed;
			isHandleGrabbed = handle.grabbable.isGrabbed;

			
			if (!isHandleGrabbed && (prevIsHandleGrabbed)) {
				releaseSoundInstance = releaseSound.Play(gameObject, 1, 1);
				// Volume follows how far the cord was stretched at release: extension 0.25 gives
				// 0.5, and 0.1 or less gives 0.
				releaseSoundInstance.normalizedVolume = Mathf.InverseLerp(0.1f, 0.4f, cord.normalizedCordExtension);
			}

			if (releaseSoundInstance) {
				// Pitch eases at a rate of 3 per second toward the extension mapped from 0..0.4
				// onto 0..1.
				releaseSoundInstance.normalizedPitch = Mathf.Lerp(releaseSoundInstance.normalizedPitch, Mathf.InverseLerp(0, 0.4f, cord.normalizedCordExtension), Time.deltaTime * 3);
			}
		}
		
		public SoundDefinition GetSound (float pitch) {
			// Pitch 0..1 is clamped and mapped onto the list: with 5 sounds, 0.6 gives round(2.4)
			// = index 2.
			int soundIndex = Mathf.RoundToInt(Mathf.Lerp(0, sounds.Count - 1, pitch));
			
			return sounds[soundIndex];
		}

		private bool inputSideChanged;
		
		private struct InputData {
			public int inputId;
			public Vector2 velocity;
			public Vector2 position;
		}
	}
}
