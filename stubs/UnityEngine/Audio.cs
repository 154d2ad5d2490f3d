// Plain stand-in of the engine's audio: a source plays its clip on the loop's clock (no sound comes out),
// clips are blank placeholders with a name and a length, a mixer keeps its float parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float seconds = 1;
        /// <summary>
        /// The sample rate here is fixed at 44100 for every clip, whereas Unity reports each clip's
        /// own frequency, so samples and timeSamples here follow from that fixed figure.
        /// </summary>
        public int frequency { get { return 44100; } }
        public float length { get { return seconds; } }
        public int samples { get { return (int)(seconds * frequency); } }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        internal static readonly List<AudioSource> sounding = new List<AudioSource>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        [NonSerialized] bool playing, paused;
        [NonSerialized] float position;
        [NonSerialized] internal readonly List<(AudioClip clip, float left)> oneShots = new List<(AudioClip, float)>();

        public bool isPlaying { get { return playing && !paused; } }

        public float time
        {
            get { return position; }
            set { position = clip != null ? Mathf.Clamp(value, 0, clip.length) : 0; }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(position * clip.frequency) : 0; }
            set { time = clip != null ? (float)value / clip.frequency : 0; }
        }

        public void Play()
        {
            if (clip == null) return;
            position = 0;
            playing = true;
            paused = false;
            if (!sounding.Contains(this)) sounding.Add(this);
        }

        public void Stop()
        {
            playing = paused = false;
            position = 0;
            oneShots.Clear();
        }

        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        /// <summary>
        /// volumeScale is ignored in this stub, while Unity uses it to scale the one-shot's
        /// loudness relative to the source volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShots.Add((clip, clip.length));
            if (!sounding.Contains(this)) sounding.Add(this);
        }

        internal override void EngineAwake() { if (playOnAwake && clip != null && !playing) Play(); }
        internal override void EngineDisable() { Stop(); }

        // Advances every sounding source by the frame's unscaled time; a clip that is not looped ends.
        internal static void Advance(float dt)
        {
            foreach (AudioSource s in sounding.ToArray())
            {
                if (s.destroyed) { sounding.Remove(s); continue; }
                if (AudioListener.pause) continue;
                if (s.playing && !s.paused && s.clip != null)
                {
                    s.position += dt * Math.Abs(s.pitch);
                    if (s.position >= s.clip.length)
                    {
                        if (s.loop && s.clip.length > 0) s.position %= s.clip.length;
                        else { s.playing = false; s.position = 0; }
                    }
                }
                for (int i = s.oneShots.Count - 1; i >= 0; i--)
                {
                    var o = s.oneShots[i];
                    if (o.left - dt <= 0) s.oneShots.RemoveAt(i);
                    else s.oneShots[i] = (o.clip, o.left - dt);
                }
                if (!s.playing && s.oneShots.Count == 0) sounding.Remove(s);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// This stub stores a value for any name and always returns true, unlike Unity, which
        /// returns false when the mixer exposes no parameter by that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }

    }
}
