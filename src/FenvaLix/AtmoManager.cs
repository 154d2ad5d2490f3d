/*
 * Crossfades two ambient sources every frame: the lit one follows Table.instance.alpha, the unlit
 * one its complement.
 */
using UnityEngine;

namespace FenvaLix {
	public class AtmoManager : MonoBehaviour {
		public SoundSource lightOnAtmo;
		public SoundSource lightOffAtmo;


		void Start() {
		
		}

		void Update() {
			lightOnAtmo.instance.normalizedVolume = Table.instance.alpha;
			lightOffAtmo.instance.normalizedVolume = 1 - Table.instance.alpha;
		}
	}
}
