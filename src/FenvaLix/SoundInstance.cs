/*
 * One playing sound: an AudioSource on its own object under SoundDefinition.container. Normalized
 * volume and pitch map into the definition's ranges. It destroys itself once the source has stopped,
 * including when it is paused, unless dontDestroyWhenPaused keeps a paused one for later.
 */
using UnityEngine;

namespace FenvaLix
{
    public class SoundInstance : MonoBehaviour
    {
        public SoundDefinition definition { get; internal set; }
        public new AudioSource audio { get; internal set; }
        public bool dontDestroyWhenPaused;
        internal Transform follow;

        private float _normalizedVolume;
        private float _normalizedPitch;

        public float normalizedVolume
        {
            get { return _normalizedVolume; }
            set
            {
                _normalizedVolume = value;
                audio.volume = Mathf.Lerp(definition.minVolume, definition.maxVolume, value);
            }
        }

        public float normalizedPitch
        {
            get { return _normalizedPitch; }
            set
            {
                _normalizedPitch = value;
                audio.pitch = Mathf.Lerp(definition.minPitch, definition.maxPitch, value);
            }
        }

        void Update()
        {
            if (follow)
            {
                transform.position = follow.position;
            }

            bool paused = !audio.isPlaying && audio.time > 0f;
            if (!audio.isPlaying && !(paused && dontDestroyWhenPaused))
            {
                Destroy(gameObject);
            }
        }

        public void StopAndDestroy()
        {
            audio.Stop();
            Destroy(gameObject);
        }
    }
}
