/*
 * Sets layered track volumes from an arousal level, using thresholds held in steps. Every second
 * the layers below the current state play at full volume, the current layer scales with arousal,
 * and the state moves by at most one step. A warning track gets louder as arousal nears 1, and its
 * check runs more often above 0.7. Arousal, Climax, AddStageTrack and AddTrack switch trill, drum,
 * harp, theme and stage tracks through the MixerInterface_LC on this object. Update does nothing
 * until something enables the component.
 */
using UnityEngine;

public class arousalMixer_LC : MonoBehaviour {
	private MixerInterface_LC mixerS;	// set in Start()
	/// <summary>
	/// Six thresholds, so state runs from 0 to 5. Layer firstID+state belongs to steps[state].
	/// </summary>
	private float[] steps = new float[] {0, 0.1f, 0.3f, 0.5f, 0.7f, 1.0f};
	private int lastStep;
	private bool fadeStart;
	private float fadeTime;
	private float volumeTime;
	private float startVolume;

	private int state = 0;
	private float volumeFactor;
	private float touches;
	private float currentStep;
	private float nextStep;
	private float arousal;
	private bool gamePaused;
	
	private bool arousalFull;
	
	private float arousalVolume;
	private bool arousalPlaying;
	private float rate;
	private bool climax;
	private bool voicePlaying;
	
	private int currentStage;
	
	private float warningTime;
	private bool climaxed;
	
	public int breathID = 6;
	public int warningID = 10;
	public int trillsID = 7;
	public int harpID = 8;
	public int firstID = 0;
	public int themeID = 5;
	public int drumsID = 9;
	
	public bool oldSystem = true;
	
	void Awake() {
		enabled = false;
	}
	
	void Start() {
		mixerS = GetComponent<MixerInterface_LC>();
		
		lastStep = steps.Length - 1;
		ChangeState(0);		// start on zero
	}
	
	void Update() {
		if (!gamePaused) ArousalMixer();
	}
	
	public void ArousalMixer() {
		// modulate volume for couple of touches every second
		if (Time.time > volumeTime) {
			ChangeVolume();
			volumeTime = Time.time + 1;
		}

		if (Time.time > warningTime) {		// once-a-second check for audio
			ArousalSound();					// not audio-time, but fine
			float freq = 1.0f;				// once a second
			
			if (arousal > 0.7f) {
				// At arousal 0.8 the period is 1 - 0.8*0.8 = 0.36 s. At arousal 1 it is 0.2 s.
				freq = Mathf.Lerp(1, 0.2f, arousal);
			}
			warningTime = Time.time + freq;
		}
	}
	
	public void ChangeState(int increment) {
		// For state 2 this gives currentStep 0.3, nextStep 0.5 and volumeFactor 5. At the last
		// state both steps equal 1.0, so the 0.001 floor makes the factor 1000.
		state = Mathf.Clamp(state + increment, 0, lastStep);
		currentStep = steps[state];
		nextStep = steps[Mathf.Min(state + 1, lastStep)];
		// 0 <= v <= 1
		volumeFactor = 1 / Mathf.Max(0.001f, nextStep - currentStep);
		if (increment > 0) {
			// A newly reached layer starts at volume 0 and is raised by the next ChangeVolume
			// pass.
			mixerS.PlayTrack(firstID + state, true, 0);
		}
	}

	public void TouchBud() {
		touches += 1;
	}
	public void ChangeVolume() {
		float modArousal = arousal;
		// Touches since the last pass shift arousal by 0.2 each relative to two. For example,
		// arousal 0.4 with 4 touches gives 0.8, and with none it gives 0.0. From 0.9 upward, raw
		// arousal is used.
		if (arousal < 0.9f) modArousal = Mathf.Clamp(arousal + (touches - 2) * 0.2f, 0, 1);		// fewer fades right now 
		touches = 0;
		// Layer 0 and layers below state are set to full volume and layers above it to silence.
		// The current layer is skipped here and set below.
		for (int i=0;i<steps.Length;i++) {
			if (i == 0) 		mixerS.SetVolume(firstID + i, 1);
			else if (i < state)	mixerS.SetVolume(firstID + i, 1);
			else if (i > state) mixerS.SetVolume(firstID + i, 0);
		}
		if (state > 0) {
			// For state 2 with modArousal 0.4, (0.4-0.3)*5 gives 0.5.
			float v = (modArousal - currentStep) * volumeFactor;		// remap to 0 <= v <= 1
			mixerS.SetVolume(firstID + state, v);
		}
		// The state rises if modArousal has reached nextStep, falls if it is below currentStep,
		// and otherwise holds. This moves at most one step per second.
		int step = 1;
		if (modArousal < currentStep) step = -1;
		else if (modArousal < nextStep) step = 0;
		ChangeState(step);
	}
	
	public void Arousal(bool on, float climaxReadiness) {
		// This whole number later scales the harp volume in Climax as rate*0.33.
		rate = Mathf.Floor(climaxReadiness);
		arousalFull = on;
		if (arousalFull) {
			mixerS.StopTrack(firstID);
			mixerS.PlayTrack(trillsID, true, 1);
			mixerS.PlayTrack(drumsID,  true, 1);
		}
		else {
			mixerS.StopTrack(trillsID);
			// When drums share the base layer's slot, skipping this stop keeps that track from
			// being cut.
			if (drumsID != firstID) mixerS.StopTrack(drumsID);
			if (!climax) mixerS.PlayTrack(firstID, true, 1, false);
		}
	}
	
	public void Climax(bool on) {
		climax = on;
		if (on) {
			mixerS.StopTrack(firstID+1);
			mixerS.PlayTrack(harpID, true, rate * 0.33f);	// var volume per cycles?
			mixerS.StopTrack(trillsID);
			mixerS.StopTrack(drumsID);
			mixerS.PlayTrack(themeID, true, 1);		// var volume per cycles?
			
			if (oldSystem) {
				// These are the stage tracks that AddStageTrack starts as stageNum+10, for stages
				// 1 to 3.
				mixerS.StopTrack(11);
				mixerS.StopTrack(12);
				mixerS.StopTrack(13);
			}
		}
	}
	
	public void PauseGame(bool on) {
		// Once the climax has finished, pause requests no longer change gamePaused.
		if (!climaxed) gamePaused = on;
	}
	
	
	public void ArousalSound() {
		if (arousalFull || climax) {
			if (arousalVolume > 0) 	arousalVolume = Mathf.Clamp01(arousalVolume - 0.2f);
		}
		else {
			// At stage 0, arousal 0.9 gives (0.1)*5 = 0.5. At later stages, 0.95 gives (0.05)*10 =
			// 0.5.
			if (currentStage < 1) arousalVolume = Mathf.Clamp01(arousal - 0.8f) * 5.0f;
			else arousalVolume = Mathf.Clamp01(arousal - 0.9f) * 10.0f;	// now arousal already at 0.8-1 in seed flower
		}
		// The first pass only starts the warning track at volume 0. The computed volume is applied
		// from the next pass on.
		if (!arousalPlaying) {
			mixerS.PlayTrack(warningID, true, 0);
			arousalPlaying = true;
		}
		else mixerS.SetVolume(warningID, arousalVolume);
		// After a climax, once the warning track has faded to zero, the component disables itself
		// and Update stops.
		if (climax && arousalVolume <= 0) {
			climaxed = true;
			enabled = false;
		}
	}

	public void AddStageTrack(int stageNum) {
		if (oldSystem) mixerS.PlayTrack(stageNum + 10, true, 1);
		currentStage = stageNum;
	}
	
	public void AddTrack(bool stageTransition) {
		if (!oldSystem) {
			mixerS.StopTrack(firstID);
			// Each call stops the current base layer and shifts every layer index up one, capped
			// at firstID 15. A stage transition starts five layers at full volume and holds off
			// the next volume pass for 6 s.
			firstID = Mathf.Min(firstID + 1, 24-9);
			if (stageTransition) {
				for (int i=firstID;i<firstID+5;i++) mixerS.PlayTrack(i, true, 1);
				volumeTime += 6;
			}
		}
	}
	
	public void BreathingVoice(float headForce) {
// old values: start around 4, increases around 30, max 8			
		if (!gamePaused && currentStage > 0) {
			// For example, headForce 1 and arousal 0.5 give (3-1)*0.1*0.5 = 0.1.
			float volume = (3-headForce) * 0.1f * arousal;
			if (!voicePlaying) {
				mixerS.PlayTrack(breathID, true, volume);
				voicePlaying = true;
			}
			else mixerS.SetVolume(breathID, volume);
		}
	}

}
