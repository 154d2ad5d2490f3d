/*
 * Turns the slider's motion into sound every physics step. While the slider moves down, it plays
 * the charge sound each time more than 0.01 units of travel build up, and it pauses the music.
 * Otherwise, with musicEnabled set, a music instance is created once and kept, its volume and
 * pitch following slider speed. With music disabled, that instance is stopped. OnDisable destroys
 * the instance.
 */
using UnityEngine;

namespace FenvaLix
{
    public class MusicCord : MonoBehaviour
    {
        private Cord _cord;
        public SoundDefinition chargeSound;
        public SoundDefinition moveMusicSound;
        public bool musicEnabled;

        private SoundInstance moveMusicSoundInstance;
        private float sliderMovementTotal = 0;
        private float movementSoundThreshold = 0.01f;

        public Cord cord
        {
            get
            {
                if (!_cord) { _cord = GetComponentInChildren<Cord>(); }
                return _cord;
            }
        }

        TransformSlider _slider;

        public TransformSlider slider
        {
            get
            {
                if (!_slider) { _slider = GetComponentInChildren<TransformSlider>(); }
                return _slider;
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        void OnDisable()
        {
            if (moveMusicSoundInstance)
            {
                moveMusicSoundInstance.StopAndDestroy();
            }
        }

        // Update is called once per frame
        void FixedUpdate()
        {
            float velocity = slider.velocity.y;

            if (velocity < 0)
            {


                // Travel per step is accumulated. For example, speed 0.5 over a 0.02 s step adds
                // 0.01, which is not above the threshold, so the second such step plays the sound.
                sliderMovementTotal += Mathf.Abs(velocity * Time.fixedDeltaTime);
                if (sliderMovementTotal > movementSoundThreshold)
                {
                    // Speeds from 0 to 2 map to 0..1 for both charge and pitch.
                    float normalizedCharge = Mathf.InverseLerp(0, 2, Mathf.Abs(velocity));
                    float normalizedPitch = Mathf.InverseLerp(0, 2, Mathf.Abs(velocity));
                    chargeSound.Play(gameObject, normalizedCharge, normalizedPitch);
                    sliderMovementTotal = 0;
                }

                if (moveMusicSoundInstance)
                {
                    moveMusicSoundInstance.audio.Pause();
                }
            }
            else if (!musicEnabled)
            {
                if (moveMusicSoundInstance)
                {
                    moveMusicSoundInstance.audio.Stop();
                }
            }
            else
            {
                // Any step without downward motion discards partial travel, so charge sounds count
                // only continuous movement.
                sliderMovementTotal = 0;
                if (moveMusicSoundInstance == null)
                {
                    // The music instance is created once and cached. Later steps only pause,
                    // unpause, stop or adjust it.
                    moveMusicSoundInstance = moveMusicSound.Play(gameObject);
                    moveMusicSoundInstance.dontDestroyWhenPaused = true;
                }

                moveMusicSoundInstance.audio.UnPause();
                // Volume and pitch reach full at speed 0.02 and drop to zero while the slider is
                // still.
                moveMusicSoundInstance.normalizedVolume = Mathf.InverseLerp(0, 0.02f, Mathf.Abs(velocity));
                moveMusicSoundInstance.normalizedPitch = Mathf.InverseLerp(0, 0.02f, Mathf.Abs(velocity));
            }
        }
    }
}
