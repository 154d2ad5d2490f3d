/*
 * Drives a looping hum from the crystal's speed: faster motion raises both volume and pitch, each
 * eased toward its target at its own rate. The last instance to wake becomes the static main.
 */
using UnityEngine;

namespace Neighbor
{
	public class CrystalSound : MonoBehaviour
	{
		public float baseVolume = 0.2f;

		public float fadeSpeed = 1f;

		public float pitchSpeed = 1f;

		public AudioClip hum;

		[System.NonSerialized]
		public AudioSource src;

		public static CrystalSound main;

		private float targetPitch;

		private float targetVolume;

		private CraterCrystal crystal;

		private void Awake()
		{
			main = this;
			src = GetComponent<AudioSource>();
			src.clip = hum;
			src.loop = true;
			src.volume = targetVolume = 0f;
			crystal = GetComponent<CraterCrystal>();
		}

		private void Update()
		{
			// Squared speed 10 gives target 0.5, so volume heads to 0.1 and pitch to 0.75; speeds
			// of about 4.47 or more saturate at 1.
			targetVolume = Mathf.Clamp01(crystal.positionVelocity.sqrMagnitude / 20f);
			targetPitch = targetVolume / 2f + 0.5f;
			src.volume = Mathf.MoveTowards(src.volume, targetVolume * baseVolume, Time.deltaTime * fadeSpeed);
			src.pitch = Mathf.MoveTowards(src.pitch, targetPitch, Time.deltaTime * pitchSpeed);
		}
	}
}
