/*
 * Draws a debug overlay of every mixer track, one row per non-null entry. Each row has a play
 * toggle, the live volume and playback position, an editable target-volume slider, the clip name,
 * and the track's offset from the mixer's base time. The component disables itself in Awake and
 * draws only after GeneralMessage re-enables it. Toggle and slider changes are sent straight to
 * the mixer's Music method.
 */
using UnityEngine;

public class MusicGUI_LC : MonoBehaviour {

	public MusicMixer_LC mixer;

	private Color onColor;
	private Color offColor;
	private Color okColor;

	void Awake() {
		enabled = false;
		onColor = new Color(0, 0.5f, 1, 1);
		offColor = new Color(0.5f, 0, 0, 1);
		okColor = new Color(0, 0.5f, 0, 1);
	}

	void OnGUI() {
		ShowTracks();
	}

	public void GeneralMessage() {
		enabled = true;
	}


	public void ShowTracks() {
		int trackID = 0;
		int yOff = 0;
		int xOff = 0;
		// yOff is the horizontal column offset and xOff the row index. With 30 tracks a second
		// column starts at track 15. With 120 tracks, columns start at tracks 40 and 80.
		int chunk = mixer.mTracks.Length/2;
		int chunkA = mixer.mTracks.Length/3;
		int chunkB = mixer.mTracks.Length/3*2;
		int st = mixer.BaseTime();
		int len = mixer.BaseLength();
		GUI.HorizontalSlider(new Rect(10,250,1000,20), st, 0, len);
		foreach (AudioSource t in mixer.mTracks) {
			// Null slots still advance trackID (see the else branch), so row IDs stay equal to
			// mixer indices.
			if (t) {	// mixer from interface can have null entries
				GUI.color = onColor;
				if (!t.isPlaying || mixer.volumes[trackID] <= 0) GUI.color = offColor;
				AudioClip clip = t.clip;
				GUI.Label(new Rect(yOff+5,xOff*20,25,20), "|" + trackID); 
				bool playing = GUI.Toggle(new Rect(yOff+30, xOff*20, 20, 20), t.isPlaying, string.Empty);
				// Unticking sends play false with volume 0, so the mixer's fader brings the track
				// down instead of stopping it.
				if (playing != t.isPlaying) {
					float pVol = 0;
					if (playing) pVol = 1;					
					mixer.Music(trackID, playing, pVol, true);
				}
				// The returned value is discarded, so this slider only displays the live volume.
				GUI.HorizontalSlider(new Rect(yOff+ 60, xOff * 20+6, 50, 20), t.volume, 0, 1);
				GUI.HorizontalSlider(new Rect(yOff+ 120, xOff * 20+6, 150, 20),
									t.timeSamples,
									0, 
									clip.samples);
				float curVolume = mixer.volumes[trackID];
				float newVolume = GUI.HorizontalSlider(new Rect(yOff+ 280, xOff * 20+6, 50, 20), curVolume, 0, 1);
				if (newVolume != curVolume) mixer.Music(trackID, true, newVolume, true);
				GUI.Label(new Rect(yOff+340,xOff*20,100,20), clip.name);
				int baseSamples = st;	// check for offset
				int firstSamples = clip.samples;
				// Folds base time into one loop of this clip. For example, base 500000 with a
				// 200000-sample clip gives offNum 2 and baseSamples 100000.
				if (firstSamples < baseSamples) {
					int offNum = Mathf.FloorToInt((float)baseSamples / (float)firstSamples);
					baseSamples -= offNum * firstSamples;
				}
				// A positive value means the track runs ahead of the base position. 882 is the
				// same step the mixer adds to its base time each FixedUpdate.
				int deltaSamples = t.timeSamples - baseSamples;
				int stepT = deltaSamples / 882;
				if (stepT == 0) GUI.color = okColor;	// NON-functional right now...
				GUI.Label(new Rect(yOff+450,xOff*20,150,20), stepT.ToString() + "_" + deltaSamples.ToString()  + "<");

				trackID++;
				xOff++;
				
				if (mixer.mTracks.Length >= 20 && mixer.mTracks.Length < 100) {
					if (trackID == chunk) {
						xOff = 0;
						yOff = 560;
					}
				}
				else if (mixer.mTracks.Length >= 100) {
					if (trackID == chunkA) {
						xOff = 0;
						yOff = 560;					
					}
					if (trackID == chunkB) {
						xOff = 0;
						yOff = 1120;					
					}
				}
			}
			else trackID++;
		}
	}
}
