/*
 * Keeps three looping wind and ambience layers on this object and crossfades them each frame
 * toward targets set by the environment's time of day. Awake creates the sources, all silent.
 * Update turns Day, Night or Twilight into a target of 0, 0.5 or 1 per layer and moves each volume
 * toward target times baseVolume. After End, all targets drop to zero at the plain fadeSpeed rate,
 * and time of day is no longer read.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Neighbor
{
	public class CraterAmbience : MonoBehaviour
	{
		public float fadeSpeed = 0.125f;

		public float introTitleFadeSpeedFactor = 50f;

		public AudioClip dayWindClip;

		public AudioClip nightWindClip;

		public AudioClip nightAmbienceClip;

		public AudioMixerGroup mixerGroup;

		public float baseVolume = 0.1f;

		private float dayWindTarget;

		private float nightWindTarget;

		private float nightAmbienceTarget;

		private AudioSource dayWindSource;

		private AudioSource nightWindSource;

		private AudioSource nightAmbienceSource;

		private bool ending;

		private void Awake()
		{
			dayWindSource = AddSource(dayWindClip);
			nightWindSource = AddSource(nightWindClip);
			nightAmbienceSource = AddSource(nightAmbienceClip);
			dayWindSource.volume = 0f;
			dayWindTarget = 1f;
		}

		/// <summary>
		/// Every layer starts playing at once at volume zero, so fading in needs only a volume
		/// change and never a Play call.
		/// </summary>
		private AudioSource AddSource(AudioClip clip)
		{
			AudioSource audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.outputAudioMixerGroup = mixerGroup;
			audioSource.clip = clip;
			audioSource.loop = true;
			audioSource.volume = 0f;
			audioSource.Play();
			return audioSource;
		}

		private void Update()
		{
			float fadeRate;
			if (!ending)
			{
				switch (CraterEnvironment.main.timeOfDay)
				{
				case CraterEnvironment.TimeOfDay.Day:
					dayWindTarget = 1f;
					nightWindTarget = 0f;
					nightAmbienceTarget = 0f;
					break;
				case CraterEnvironment.TimeOfDay.Night:
					dayWindTarget = 0f;
					nightWindTarget = 1f;
					nightAmbienceTarget = 1f;
					break;
				case CraterEnvironment.TimeOfDay.Twilight:
					dayWindTarget = 0.5f;
					nightWindTarget = 0.5f;
					nightAmbienceTarget = 0.5f;
					break;
				}
				// With planetSpeed 1 the rate is 0.125 × 0.2 = 0.025 per second, so a full 0.1
				// fade takes 4 s; during the intro it is 50 times faster, about 0.08 s.
				fadeRate = fadeSpeed * CraterEnvironment.main.planetSpeed * 0.2f * (IntroTitle.main.introRunning ? introTitleFadeSpeedFactor : 1f);
			}
			else
			{
				dayWindTarget = nightWindTarget = nightAmbienceTarget = 0f;
				// Ignoring planetSpeed here, a 0.1 volume reaches zero in 0.8 s.
				fadeRate = fadeSpeed;
			}
			dayWindSource.volume = Mathf.MoveTowards(dayWindSource.volume, dayWindTarget * baseVolume, Time.deltaTime * fadeRate);
			nightWindSource.volume = Mathf.MoveTowards(nightWindSource.volume, nightWindTarget * baseVolume, Time.deltaTime * fadeRate);
			nightAmbienceSource.volume = Mathf.MoveTowards(nightAmbienceSource.volume, nightAmbienceTarget * baseVolume, Time.deltaTime * fadeRate);
		}

		public void End()
		{
			ending = true;
		}
	}
}
