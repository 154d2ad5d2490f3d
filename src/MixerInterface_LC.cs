/*
 * Wraps a MusicMixer_LC so callers can play, stop, fade and set volumes by track index without
 * reaching into the mixer. FindMixer locates the mixer, copies localTracks into the mixer's track
 * array starting at trackAdd, and then has the mixer rebuild its per-track arrays. Almost every
 * forwarding call checks that a mixer exists first. MusicTime and BaseLength fall back to
 * localBaseTrack when there is none. PauseGame saves the mixer's target volumes, zeroes them, and
 * later puts them back.
 */
using UnityEngine;

public class MixerInterface_LC : MonoBehaviour {
	public MusicMixer_LC mixer;
	
	public AudioSource[] localTracks;
	public AudioSource localBaseTrack;

	public int trackAdd = 5;
	private int firstFlowerTrack;
	
	private float[] onVolumes;

	
	void Awake() {
		// Copies trackAdd before FindMixer increments it, so firstFlowerTrack keeps the first
		// local slot (5 by default). InitMusic starts that track, and FadeOut passes it as the
		// track to exclude.
		firstFlowerTrack = trackAdd;
	}

	public void InitMusic(bool startFirst) {
		if (startFirst) PlayTrack(firstFlowerTrack, true, 1.0f, true);
	}
	
	// 0-10 : main CORE music
	// 11-19: FLOWER tracks
	// 20-29: GARDEN tracks
	// 30-39: END tracks
	
	public void FindMixer() {
		if (!mixer) {
			GameObject mixerO = GameObject.Find("/__UI/-Music Mixer");
			if (mixerO) mixer = mixerO.GetComponent<MusicMixer_LC>();
		}
		if (mixer) {
			// add new interface tracks to mixer
			foreach (AudioSource t in localTracks) {
				// Local tracks fill consecutive slots. With trackAdd 5 and three tracks they take
				// 5, 6 and 7, and trackAdd ends at 8. CollectTracks runs last because it
				// reallocates and zeroes playing, volumes, lengths and fading for the enlarged
				// array.
				mixer.SetTrack(trackAdd, t);
				trackAdd++;
			}
			mixer.CollectTracks();
		}
	}
	
	public void SetVolume(int trackID, float mVolume) {		// 0 <= trackID <= lastIndex (inclusively)
		if (mixer && trackID >= 0 && trackID <= mixer.lastIndex) {	// now check null in MusicMixer:
			// When a silent track (0.01 or below) gets an audible target, HardSync first moves its
			// playback position to the mixer's base time. The mixer's fader then ramps the track
			// toward the new volume.
			if (mixer.volumes[trackID] <= 0.01f && mVolume > 0) mixer.HardSync(trackID);
			mixer.volumes[trackID] = mVolume;
		}
	}
	
	public void PlayTrack(int trackID, bool playNow, float mVolume) {
		PlayTrack(trackID, playNow, mVolume, true);		// from interface start, fade up
	}


	public void PlayTrack(int trackID, bool playNow, float mVolume, bool fade) {	// playNow is redundant with volume zero, but needed for alternate system elements
		if (!mixer) Debug.Log("PlayTrack didn't have a mixer");
		if (mixer) mixer.Music(trackID, playNow, mVolume, fade);
	}
	
	public void StopTrack(int trackID) {
		if (!mixer) Debug.Log("StopTrack didn't have a mixer");
		if (mixer) mixer.Music(trackID, false, 0, true);
	}

	public void StopAll() {
		if (!mixer) Debug.Log("StopAll didn't have a mixer");
		// Only zeroes each target volume, so the mixer's TrackFader fades the tracks down over
		// time rather than cutting them.
		if (mixer) for (int i=0;i<mixer.mTracks.Length;i++) SetVolume(i, 0);
	}

	public int MusicTime() {
		if (!mixer) return localBaseTrack.timeSamples;
		else 		return mixer.BaseTime();
	}

	public int BaseLength() {	
		if (!mixer) return localBaseTrack.clip.samples;
		else 		return mixer.BaseLength();
	}
	
	public int MusicLength(int trackNum) {
		return mixer.lengths[trackNum];
	}

	public void FadeOut(float delayTime, float fadeFactor) {
		if (!mixer) Debug.Log("FadeOut didn't have a mixer");
		// This object is handed over so the mixer can destroy it when the fade completes.
		if (mixer) mixer.FadeOut(delayTime, gameObject, firstFlowerTrack, fadeFactor);
	}
	
	public void StartBaseTrack() {
		if (!mixer) Debug.Log("StartBaseTrack didn't have a mixer");
		if (mixer) mixer.StartBaseTrack();
		else localBaseTrack.Play();
	}
	
	public void StoreVolumes() {
		// With no mixer the array is empty, so RestoreVolumes then does nothing. onVolumes exists
		// only after this runs, so PauseGame(true) must come before PauseGame(false).
		onVolumes = new float[mixer ? mixer.volumes.Length : 0];
		for (int i=0;i<onVolumes.Length;i++) onVolumes[i] = mixer.volumes[i];
	}
	
	public void RestoreVolumes() {
		// The stored volumes are restored from zero, so SetVolume hard-syncs each audible track
		// back to the base time.
		for (int i=0;i<onVolumes.Length;i++) SetVolume(i, onVolumes[i]);
	}

	public void PauseGame(bool on) {
		if (on) {
			StoreVolumes();
			StopAll();
		}
		else {
			RestoreVolumes();
		}
	}

	public void SyncBeat() {
		if (mixer) mixer.SyncBeat();
	}

	public void StopSyncing() {
		if (mixer) mixer.StopSyncing();
	}
}
