/*
 * Converts the mixer's base time into a beat number, with the base length split into 192 beats,
 * and updates it every frame unless the loaded level index is 13.
 */
using UnityEngine;

public class musicPulse_LC : MonoBehaviour {
	public MusicMixer_LC mixerS;						// MusicMixer_LC for real time test

	private float musicChunk = 192;
	private float timeChunk;
	private int beat;
	private float musicTime;
	private int bar;
	private bool beating;

	
	void Update () {
		if (beating) MusicTime();
	}
	
	void OnLevelWasLoaded(int level) {
		beating = (level != 13);
	}

	void Start() {
		// A mixer base length of 4233600 gives timeChunk 22050, so a base time of 44100 reads as
		// beat 2.
		timeChunk = mixerS.BaseLength() / musicChunk;
	}

	public void MusicTime() {
		musicTime = mixerS.BaseTime();
		int newBeat = (int)(musicTime / timeChunk);		// must be an int to count
		if (newBeat != beat) {						// rolls over
			beat = newBeat;	
	    }
	}
	
	public int GetBeat() {
		return beat;
	}
}
