using System.Collections;
using UnityEngine;

public class gardenMusic_LC : MonoBehaviour {
	// called from GardenMaster only, no Update ...
	private MixerInterface_LC mixerS;	// set in Start()

	
	void Start() {
		mixerS = GetComponent<MixerInterface_LC>();
	}
	
	public void GardenMusic(bool on, bool notFailed) {
		if (on) {
			mixerS.StartBaseTrack();
			mixerS.PlayTrack(20, true, 1, false);	// master starts right away
			float waitTime = 0;
			if (!notFailed) waitTime = 10;
			StartCoroutine(StartMelody(waitTime));
		}
		else {
			StopAllCoroutines();
			mixerS.StopSyncing();
			mixerS.FadeOut(2, 0.5f);	// faster fading, after cover
		}
	}
	
	public IEnumerator StartMelody(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		mixerS.PlayTrack(21, true, 1);
	}
	
	public void EndParty() {		// after all the level-flowers named...
		mixerS.PlayTrack(22, true, 1);
	}
}
