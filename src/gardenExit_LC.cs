/*
 * Keeps an exit sound's object alive across scene loads and destroys it once the sound stops,
 * unless PauseExitSound has paused it.
 */
using UnityEngine;

public class gardenExit_LC : MonoBehaviour {
	public AudioSource exitAudio;
	
	private bool paused;
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
		enabled = false;
	}
	
	public void StartExit() {
		exitAudio.Play();	// needs to loop in editor!
		enabled = true;
	}
	
	void Update() {
		// Update runs only after StartExit enables the component.
		if (!paused && !exitAudio.isPlaying) {
			Destroy(gameObject);
		}
	}
	
	public void PauseExitSound() {
		paused = true;
		exitAudio.Pause();
	}
	
	public void ContinueExitSound() {
		paused = false;
		exitAudio.Play();
	}
}
