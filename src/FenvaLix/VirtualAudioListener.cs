/*
 * Keeps one scene-wide component that maps integer ids to listener transforms and finds the real
 * AudioListener when first asked. Instance finds an existing component, or adds one to the
 * AudioListener's object and registers that transform as id 0. Start removes any extra copies.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenvaLix {
	public class VirtualAudioListener : MonoBehaviour {
		public AudioListener realListener {
			get {
				// Unity's bool check also treats a destroyed listener as missing, so it is looked
				// up again on this object first, then anywhere in the scene.
				if (!this._realListener) {
					this._realListener = GetComponent<AudioListener>();
					if (!this._realListener) {
						this._realListener = FindObjectOfType<AudioListener>();
					}
				}
				return this._realListener;
			}
		}
		private AudioListener _realListener;
		
		public static VirtualAudioListener Instance {
			get {
				if (!_instance) {
					_instance = FindObjectOfType<VirtualAudioListener>();
					if (!_instance) {
						var realListener = FindObjectOfType<AudioListener>();
						_instance = realListener.gameObject.AddComponent<VirtualAudioListener>();
						_instance.listenerTransforms.Add(_instance.transform);
					}
					return _instance;
				}
				else {
					return _instance;
				}
			}
			private set {
				_instance = value;
			}
		}
		private static VirtualAudioListener _instance;
		
		[SerializeField]
		private List<Transform> listenerTransforms = new List<Transform>();
		
		private void Start() {
			// Reading Instance may find this component itself; only a different live instance
			// causes this copy to be removed.
			if(Instance && Instance != this) {
				Debug.LogError("Virtual Audio Listener already exists");
				Destroy(this);
				return;
			}
		}

		public Transform GetListenerTransform(int id) {
			// An id outside the list returns null instead of throwing.
			if (id < 0 || id > this.listenerTransforms.Count - 1) {
				return null;
			}
			return this.listenerTransforms[id];
		}
	}
}
