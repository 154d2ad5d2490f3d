/*
 * Plays time-of-day music, meditation audio and named one-shot cues. It also drives a mixer
 * low-pass parameter used for ducking. Begin starts a self-scheduling playlist: each track waits
 * its length plus a delay, then the next is picked for the current time of day. Update eases the
 * music volume, meditation volume and filter toward targets that the public methods and the events
 * hooked in Start set. Both volumes share one fadeSpeed, so whichever call ran last sets the rate
 * for both.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace Neighbor
{
	public class TwentyFourHourDJ : MonoBehaviour
	{
		/// <summary>
		/// The cue name is matched exactly by PlaySoundCue; volume is the one-shot volume scale.
		/// </summary>
		[System.Serializable]
		public class SoundCue
		{
			public string name;

			public AudioClip clip;

			public float volume = 1f;
		}

		public List<AudioClip> nightMusic;

		public List<AudioClip> dayMusic;

		public List<AudioClip> twilightMusic;

		public List<AudioClip> meditationMusic;

		public float delayBetweenTracks = 10f;

		public float fadeInSpeed = 0.125f;

		public float fadeOutSpeed = 0.0625f;

		public float meditationFadeSpeed = 0.125f;

		public float duckMusicSpeed = 0.5f;

		public float filterSpeed = 1f;

		public static TwentyFourHourDJ main;

		public AudioMixer mixer;

		private float timeMeditationStarted;

		public List<SoundCue> cues;

		private float fadeSpeed;

		/// <summary>
		/// Each period has its own counter, so switching periods resumes that period's list where
		/// it stopped.
		/// </summary>
		private int nightMusicCounter;

		private int dayMusicCounter;

		private int twilightMusicCounter;

		public AudioSource musicSource;

		public AudioSource cueSource;

		public AudioSource meditationSource;

		private float timeUntilNextTrack;

		private float baseVolume;

		private float targetVolume;

		private float baseMeditationVolume;

		private float targetMeditationVolume;

		private bool playing;

		private float cutoff = 1f;

		/// <summary>
		/// 1 is fully open and 0 is fully ducked.
		/// </summary>
		private float targetCutoff = 1f;

		private void Awake()
		{
			main = this;
			// Volumes set in the inspector become the fade targets, and the sources start silent.
			baseVolume = musicSource.volume;
			baseMeditationVolume = meditationSource.volume;
			musicSource.volume = 0f;
			meditationSource.volume = 0f;
			targetMeditationVolume = 0f;
		}

		private void Start()
		{
			EventManager.AddEventListener("duck-audio", DuckOut);
			EventManager.AddEventListener("restore-audio", DuckIn);
			EventManager.AddEventListener("duck-music", DuckMusic);
			EventManager.AddEventListener("restore-music", RestoreMusic);
			EventManager.AddEventListener("marker-dropped", delegate
			{
				PlaySoundCue("crystal-click");
			});
		}

		public void Begin()
		{
			playing = true;
			targetVolume = baseVolume;
			fadeSpeed = fadeInSpeed;
			PlayNextMusic();
		}

		private void Update()
		{
			musicSource.volume = Mathf.MoveTowards(musicSource.volume, targetVolume, Time.deltaTime * fadeSpeed);
			meditationSource.volume = Mathf.MoveTowards(meditationSource.volume, targetMeditationVolume, Time.deltaTime * fadeSpeed);
			cutoff = Mathf.MoveTowards(cutoff, targetCutoff, Time.deltaTime * filterSpeed);
			// Squaring gives 0.5 → 0.25 → 7000, so the top of the range changes most near fully
			// open.
			mixer.SetFloat("MasterFilterCutoff", Mathf.Lerp(2000f, 22000f, cutoff * cutoff));
			if (playing)
			{
				// The countdown keeps running during meditation and fades, so a track can start
				// while the music target is zero.
				timeUntilNextTrack = Mathf.MoveTowards(timeUntilNextTrack, 0f, Time.deltaTime);
				if (timeUntilNextTrack == 0f)
				{
					PlayNextMusic();
				}
			}
		}

		/// <summary>
		/// Picks the next clip round robin for the current period, plays it and schedules the one
		/// after.
		/// </summary>
		public void PlayNextMusic()
		{
			AudioClip audioClip = null;
			if (CraterEnvironment.main.timeOfDay == CraterEnvironment.TimeOfDay.Night)
			{
				audioClip = nightMusic[nightMusicCounter];
				nightMusicCounter = (nightMusicCounter + 1) % nightMusic.Count;
			}
			else if (CraterEnvironment.main.timeOfDay == CraterEnvironment.TimeOfDay.Day)
			{
				audioClip = dayMusic[dayMusicCounter];
				dayMusicCounter = (dayMusicCounter + 1) % dayMusic.Count;
			}
			else if (CraterEnvironment.main.timeOfDay == CraterEnvironment.TimeOfDay.Twilight)
			{
				audioClip = twilightMusic[twilightMusicCounter];
				twilightMusicCounter = (twilightMusicCounter + 1) % twilightMusic.Count;
			}
			musicSource.clip = audioClip;
			musicSource.Play();
			// A 180 s clip with a 10 s delay queues the next track 190 s later.
			timeUntilNextTrack = audioClip.length + delayBetweenTracks;
		}

		public void FadeIn()
		{
			targetVolume = baseVolume;
			fadeSpeed = fadeInSpeed;
		}

		public void FadeOut()
		{
			fadeSpeed = fadeOutSpeed;
			targetVolume = 0f;
		}

		public void DuckOut()
		{
			targetCutoff = 0f;
		}

		public void DuckIn()
		{
			targetCutoff = 1f;
		}

		public void DuckMusic()
		{
			fadeSpeed = duckMusicSpeed;
			targetVolume = 0f;
		}

		public void RestoreMusic()
		{
			fadeSpeed = duckMusicSpeed;
			targetVolume = baseVolume;
		}

		public void PlaySoundCue(string name)
		{
			// With duplicate names, the first cue in the list wins.
			SoundCue soundCue = cues.FirstOrDefault(c => c.name == name);
			if (soundCue == null)
			{
				Debug.LogWarning("No sound cue named '" + name + "'");
			}
			else
			{
				cueSource.PlayOneShot(soundCue.clip, soundCue.volume);
			}
		}

		/// <summary>
		/// Filters the mix, fades music out and restarts the meditation track from its beginning,
		/// all at the meditation rate.
		/// </summary>
		public void EnterMeditation()
		{
			DuckOut();
			targetMeditationVolume = baseMeditationVolume;
			meditationSource.time = 0f;
			meditationSource.Play();
			targetVolume = 0f;
			fadeSpeed = meditationFadeSpeed;
			timeMeditationStarted = Time.time;
		}

		public void ExitMeditation()
		{
			DuckIn();
			// A fresh track starts only after more than 6 s of meditation; a shorter session
			// resumes the old clip as it fades back in.
			if (Time.time - timeMeditationStarted > 6f)
			{
				PlayNextMusic();
			}
			targetMeditationVolume = 0f;
			targetVolume = baseVolume;
			fadeSpeed = meditationFadeSpeed;
		}
	}
}
