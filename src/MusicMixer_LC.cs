using System.Collections;
using UnityEngine;

public class MusicMixer_LC : MonoBehaviour {

	public MusicGUI_LC mGUI;
	public AudioClip[] mClips;
	public AudioSource[] mTracks;		// can be null in mixer-interface
	
	public bool[] playing;
	public float[] volumes;				// is single volume, before master volume
	public int[] lengths;
	public bool[] fading;
	
	public AudioSource dummyTrack;
	
	private float fadeStep = 0.25f;		// pct per second, 1/fadeStep should be a whole number of seconds equal to fade
	private bool fadingOut;
	private float masterVolume = 1.0f;
	
	private bool baseStarted;
	private int baseTrackID;
	private bool gamePaused;
	
	public AudioSource baseTrack;
	private bool oldSystem = true;
	
	private GameObject fadingInterfaceO;	// tracks the mixer interface to kill at the end of fade

	private int oldBase;
	
	private int baseTime;
	private int baseLength = 4233600;
	private int syncPart = 4233600 / 8;
	private int syncTime;
	
	private bool syncing;
	private int timeStep = 882;	// swing beat this way ... better to use DSP-time
	
	private float fadeFactor = 0.5f;		// different for UI music at end of game / level
	
	public int lastIndex;

	
	void Awake() {
		if (mTracks.Length <= 0) CreateTracks();
		else {
			oldSystem = false;	// also used to calculate number of main tracks
			CollectTracks();
		}
		
		baseStarted = false;

	}
	
    void FixedUpdate () {
		if (syncing) BaseTimer();
    }

	void Update() {
		TrackFader();
	}

	public void BaseTimer() {
		baseTime += timeStep;
		if (baseTime >= baseLength) baseTime = 0;
		int newSyncTime = baseTime / syncPart;
		if (newSyncTime != syncTime) {	
			SyncBeat();
			syncTime = newSyncTime;
		}
 	}
	
	public void CreateTracks() {
		Debug.Log(" x x x x x x x x x x x x x CreateTracks for OLD music system ");
		int trackNum = mClips.Length;
		mTracks = new AudioSource[trackNum];
		playing = new bool[trackNum];
		volumes = new float[trackNum];
		lengths = new int[trackNum];
		fading 	= new bool[trackNum];
		lastIndex = trackNum - 1;

		int index=0;
		foreach (AudioClip c in mClips) {
			GameObject musicTrack = new GameObject("Music Track " + index);
			musicTrack.transform.parent = transform;
			AudioSource audioPlayer = musicTrack.AddComponent<AudioSource>();
			audioPlayer.clip = c;
			audioPlayer.playOnAwake = false;
			audioPlayer.loop = true;
			audioPlayer.volume = 0;
			audioPlayer.bypassEffects = true;
			audioPlayer.ignoreListenerVolume = true;
			audioPlayer.priority = 0;
			mTracks[index]=audioPlayer;
			lengths[index] = c.samples;
			baseTrackID = index;
			index++;
		}	
		
		baseTrack = mTracks[baseTrackID];
	}
	
	public void SetTrack(int trackID, AudioSource trackAudio) {		// for mixerInterface to get new tracks into beat-syncing
		mTracks[trackID] = trackAudio;
	}
	
	public void CollectTracks() {
		int trackNum = mTracks.Length;
		playing = new bool[trackNum];
		volumes = new float[trackNum];
		lengths = new int[trackNum];
		fading	= new bool[trackNum];
		int index=0;
		foreach (AudioSource a in mTracks) {
			if (a) lengths[index] = a.clip.samples;		// eliminates null
			index++;
		}	
		lastIndex = mTracks.Length - 1;
	}
	
	public void Music(int mTrackID, bool mPlay, float mVolume, bool fade) {
		if (!baseStarted) StartBaseTrack();
		if (mTrackID >= 0 && mTrackID <= lastIndex) {	// sort of redundant with null below

			AudioSource thisTrack = mTracks[mTrackID];
			if (thisTrack) {		// can be null in mixer-interface
				if (mPlay) {
					if (!thisTrack.isPlaying && thisTrack.enabled) {	// needs alternate system for playOnAwake=false
						thisTrack.Play();
						if (fade) thisTrack.volume = 0;
						else 	  thisTrack.volume = mVolume;
					}
					SyncTrack(mTrackID);
				}
				playing[mTrackID] = mPlay;
				volumes[mTrackID] = mVolume;
			}
		}
	}
	
	public void SyncTrack(int mTrackID) {
		AudioSource thisTrack = mTracks[mTrackID];
		thisTrack.pitch = 1.0f;
		int baseSamples = baseTime;
		int firstSamples = lengths[mTrackID];
		if (firstSamples < baseSamples) {
			int offNum = Mathf.FloorToInt((float)baseSamples / (float)firstSamples);
			baseSamples -= offNum * firstSamples;
		}
		if (baseSamples >= thisTrack.clip.samples) baseSamples = 0;

		int deltaSamples;
		if (thisTrack.volume <= 0.01f) thisTrack.timeSamples = baseSamples;
		else {
			deltaSamples = thisTrack.timeSamples - baseSamples;
			int steps = deltaSamples / timeStep;
			if (Mathf.Abs(steps) > 1) {
				if (Mathf.Abs(steps) > 10) thisTrack.timeSamples = baseSamples;
				else thisTrack.pitch = 1.0f - 0.0022f * (steps);
			}
		}
	}
	
	public void HardSync(int mTrackID) {
		AudioSource thisTrack = mTracks[mTrackID];
		int baseSamples = baseTime;
		if (baseSamples >= thisTrack.clip.samples) baseSamples = 0;
		thisTrack.timeSamples = baseSamples;		
	}

	public void TrackFader() {
		float outStep = fadeStep * Time.deltaTime;	// adjust fading speed by frame-time

		int index = 0;
		foreach (AudioSource thisTrack in mTracks) {
			if (thisTrack) {							// can be null in mixer-interface
				float curVolume = thisTrack.volume;
				float maxVolume = volumes[index];
				if (thisTrack.isPlaying) {
					if (playing[index]) {									// track is playing and should be fading up
						if (curVolume != maxVolume) {
							if (curVolume < maxVolume) 
								thisTrack.volume = Mathf.Clamp(curVolume + outStep, 0, maxVolume);
							else thisTrack.volume = Mathf.Clamp01(curVolume - outStep);
						}
					}
					else {													// track is NOT playing and should be fading down
						if (curVolume > 0) thisTrack.volume = Mathf.Clamp01(curVolume - outStep);
					}
				}
				else {														// track has ended and will be played only if it 
																			// has a non-zero volume. Volume activity will put it 
																			// into do-loop situation, adding more tracks than necessary
					if (maxVolume > 0) Music(index, true, 0, true);
				}
				if (fadingOut && fading[index]) thisTrack.volume *= masterVolume;
			}
			index++;
		}	
		
		if (fadingOut) {
			if (masterVolume <= 0.1f) {
				masterVolume = 0;
				fadingOut = false;
				StopFadingTracks();
				if (oldSystem) Destroy(gameObject);
				else {
					Destroy(fadingInterfaceO);
					StartCoroutine(AddDummies(Time.deltaTime));
				}
			}
			else masterVolume -= outStep * fadeFactor;		// 0.5: 2 second to fade, 1.0: 1 second
		}
	}
		
	public void StopFadingTracks() {
		int i;
		for (i=0;i<volumes.Length;i++) {
			if (fading[i]) {
				fading[i] = false;
				volumes[i] = 0;
				AudioSource thisTrack = mTracks[i];
				if (thisTrack) {							// can be null in mixer-interface
					thisTrack.volume=0;
					thisTrack.Stop();
				}
			}
		}
	}

	public IEnumerator AddDummies(float delayTime) {	// prev version
		yield return new WaitForSeconds(delayTime);
		int i = 0;
		for (int a=0; a<mTracks.Length;i++,a++) {
			if (!mTracks[a]) {
				mTracks[a]=dummyTrack; 
				mTracks[a].Stop();
				volumes[i] = 0;
			}
		}
	}

	public void StartBaseTrack() {
		baseTime = 0;
		syncing = true;
		baseStarted = true;
		StartCoroutine(SyncBeatNext(Time.deltaTime));
	}
	
	public int MusicTime(int trackNum) {
		return mTracks[trackNum].timeSamples;
	}

	public int MusicLength(int trackNum) {	// not great to access track samples count
		return lengths[trackNum];
	}

	public void FadeOut(float delayTime, GameObject interfaceO, int exception, float thisFactor) {
		Debug.Log("MusicMixer FadeOut with exception " + exception + " and delay " + delayTime);
		for (int i=0;i<fading.Length;i++) fading[i] = (i != exception);
		// delete last interface os-mixer object when new values are applied
		if (fadingInterfaceO) Destroy(fadingInterfaceO);
		fadingInterfaceO = interfaceO;
		fadeFactor = thisFactor;
		StopAllCoroutines();
		StartCoroutine(StartFadingOut(delayTime));
	}

	public IEnumerator StartFadingOut(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		masterVolume = 1.0f;			// this sends the fade alles; operates alongside track-volume fade when playing = false
		fadingOut = true;
	}


	public IEnumerator SyncBeatNext(float delayTime) {	// called once next frame, since can't be combined to first tune-in test
		yield return new WaitForSeconds(delayTime);
		SyncBeat();
	}

	public void SyncBeat() {
		for (int i=0; i<mTracks.Length;i++) {
			if (playing[i]) {
				SyncTrack(i);
			}
		}
	}
	
	public void StopSyncing() {
		syncing = false;
		baseTime = 0;
		Debug.Log(" ..... StopSyncing ..... " + Time.time);
	}
	
	public int BaseTime() {
		return baseTime;
	}

	public int BaseLength() {
		return baseLength;
	}
	
	private int syncPref = 1;
	private int syncTimer = 1;
	
	public void SetSyncPref(int thisPref, int thisTimer) {
		syncPref = thisPref;
		syncTimer= thisTimer;
	}
}
