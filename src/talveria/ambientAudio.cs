/*
 * Crossfades between two looping AudioSources that it creates in Start. switchMusic moves to the
 * other source and plays the new clip at pitch 0.9–1 from a random point in its first 70%. Update
 * then eases currentVol toward 0 or 1 and splits volumeCap between the two sources.
 */
using UnityEngine;

namespace talveria {
	public class ambientAudio : MonoBehaviour {
		AudioSource src1;
		AudioSource src2;
		AudioSource[] sources;
	
		int current;
		float currentVol;
	
		public float volumeCap = 0.4f;
		public float speedTR = 1f;
	
		void Start () {
			src1 = gameObject.AddComponent<AudioSource>();
			src1.loop = true;
			src1.volume = 0;
			src1.Stop();
		
			src2 = gameObject.AddComponent<AudioSource>();
			src2.loop = true;
			src2.volume = 0;
			src2.Stop();

			sources = new AudioSource[2];
			sources[0] = src1;
			sources[1] = src2;
		}
	
		void Update () {
			if(current == 0){
				if(currentVol > 0){
					// The target is -0.05 rather than 0 so the easing actually crosses 0 and the
					// branch stops updating.
					currentVol = Mathf.Lerp(currentVol, -0.05f, Time.deltaTime*4 * speedTR);
					src1.volume = (1-currentVol) * volumeCap;
					src2.volume = currentVol * volumeCap;
				}
			}else{
				if(currentVol < 1){
					currentVol = Mathf.Lerp(currentVol, 1.05f, Time.deltaTime*4 * speedTR);
					src1.volume = (1-currentVol) * volumeCap;
					src2.volume = currentVol * volumeCap;
				}
			}
		}
	
		public void switchMusic (AudioClip _clip) {
		
			// With two sources this toggles between 0 and 1, so the new clip always goes to the
			// source that is currently fading out.
			current = (current + 1) % sources.Length;
			sources[current].clip = _clip;
			sources[current].pitch = Random.Range(0.9f,1f);
			sources[current].time = Random.Range(0,sources[current].clip.length*0.7f);
			sources[current].Play();
		}
	
	}

}
