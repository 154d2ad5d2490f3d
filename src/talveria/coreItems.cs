/*
 * Fades a mesh and its sound in when map_gr.currentID and secondaries_gr.secondaryID match one
 * pair (nodes[i], correspondingSecondaries[i]), using meshes[i] and sounds[i]. The four arrays are
 * parallel by index. checkCorres must be called after each node or secondary change. A match shows
 * the item and puts the map into alternate direction mode; a miss hides it and resets the map's
 * dots. While forceDisplay is set, checks are skipped.
 */
using UnityEngine;
using System.Collections;

namespace talveria {
	public class coreItems : MonoBehaviour {
	
		public int[] nodes;
		public int[] correspondingSecondaries;
		public Mesh[] meshes;
		public AudioClip[] sounds;
		public bool visible;
		public AnimationCurve fadeCurve;
		public bool forceDisplay;
	
		MeshFilter mf;
		MeshRenderer mr;
		Material mat;

		float alpha;
		AudioSource audio;
		public AnimationCurve opaCurve;
		public float volumeCap = 0.7f;
		public float timeFade = 0.4f;
		
		map_gr map;
		wobbleLine_gr wobble;

		void Start () {
			map = FindObjectOfType<map_gr>();
			wobble = FindObjectOfType<wobbleLine_gr>();
			
			mf = GetComponent<MeshFilter>();
			mr = GetComponent<MeshRenderer>();
			// sharedMaterial is edited in place, so every renderer using this material fades
			// together.
			mat = GetComponent<MeshRenderer>().sharedMaterial;
			audio = GetComponent<AudioSource>();
			mat.SetFloat("_alpha", alpha);
			mat.SetFloat("_stability", alpha * 0.98f);
			mr.enabled = false;
			
		}
	
		public void checkCorres(){
			if(!forceDisplay){
			
				int currNode = map_gr.currentID;
				int currSecondary = secondaries_gr.secondaryID;
			
				if(!visible){
					// non visible mode
					for(int i=0;i<nodes.Length;i++){
						if(nodes[i] == currNode){
							if (correspondingSecondaries[i] == currSecondary){
								// display mesh
								mf.mesh = meshes[i];
								audio.clip = sounds[i];
								// Stopping first keeps a running hide from fighting the new show.
								StopAllCoroutines();
								StartCoroutine(show());
								visible = true;
								map.altDir = true;
								map.displayDotsToAlt();
								
								wobble.intensity = 1;
								wobble.signal = 1;
							} else {
								wobble.intensity = 1;
								// The signal falls with distance from the matching secondary; for
								// example, secondaries 14 and 3 give 1 - 11/22 = 0.5. Where
								// several entries share the node, the last one wins.
								wobble.signal = 1-(Mathf.Abs(correspondingSecondaries[i]-currSecondary)/22f);
							}
						}
					}
				} else {
					// display visible mode		
					visible = false;
					// Stays visible only if the current pair still matches some entry.
					for(int i=0;i<nodes.Length;i++){
						if(nodes[i] == currNode){
							if (correspondingSecondaries[i] == currSecondary){
								visible = true;
								map.altDir = true;
							}
						}
					}
				
					if(visible == false){
						// hide mesh
						StopAllCoroutines();
						StartCoroutine(hide());
						map.altDir = false;
						map.resetDots();
					}
				}
			}
		}
	
		public void altDisplay(){
			// Hides the item and blocks checkCorres until cancelAltDisplay is called.
			forceDisplay = true;
			visible = false;
			StartCoroutine(hide());
		}

		public void cancelAltDisplay(){
			forceDisplay = false;
		}

		IEnumerator show () {
		
			// setup
			mr.enabled = true;
			audio.Play();
			// The fade starts from the current alpha, so a show that interrupts a hide continues
			// from where the hide stopped.
			float baseA = alpha;
			float temp = Time.time;
		
			while (Time.time - temp < timeFade) {
				// fadeCurve shapes normalized time 0..1, and opaCurve then maps the result to
				// shader opacity.
				alpha = Mathf.Lerp(baseA,1,fadeCurve.Evaluate((Time.time-temp)/timeFade));
				mat.SetFloat("_alpha", opaCurve.Evaluate(alpha));
				mat.SetFloat("_stability", alpha * 0.98f);
				audio.volume = alpha *volumeCap;
				yield return null;
			}
		
			// perfect final alpha
			mat.SetFloat("_alpha", 1);
			mat.SetFloat("_stability", 0.98f);
		}
	
		IEnumerator hide () {
		
			float baseA = alpha;
			float temp = Time.time;
		
			while (Time.time - temp < timeFade) {
				alpha = Mathf.Lerp(baseA,0,fadeCurve.Evaluate((Time.time-temp)/timeFade));
				mat.SetFloat("_alpha", opaCurve.Evaluate(alpha));
				mat.SetFloat("_stability", alpha * 0.98f);
				audio.volume = alpha *volumeCap;
				yield return null;
			}
		
			// perfect final alpha
			mat.SetFloat("_alpha", 0);
			mat.SetFloat("_stability", 0);
			audio.volume = 0;
			// The renderer and audio are turned off only after the fade completes.
			mr.enabled = false;
			audio.Stop();
		}
		
	}

}
