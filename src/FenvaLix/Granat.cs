/*
 * Simulates this object's vertical motion and spin by hand instead of through the physics engine.
 * FixedUpdate reads the slider: positions from 0.1 down to 0 give input from 0 to 1, which raises
 * spin. Spin lifts the object against gravity, ground contact bounces it with a sound, and holding
 * full spin near floatY builds boost. Update copies the simulated position to the transform and
 * maps spin and boost to animation speed, the volume and pitch of two sounds, and the strength of
 * the noise wobble.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenvaLix
{
    public class Granat : MonoBehaviour
    {
        private PerlinNoisePos _noise;

        public PerlinNoisePos noise
        {
            get
            {
                if (!_noise) { _noise = GetComponentInChildren<PerlinNoisePos>(); }
                return _noise;
            }
        }

        private SpriteAnimation _anim;

        public SpriteAnimation anim
        {
            get
            {
                if (!_anim) { _anim = GetComponentInChildren<SpriteAnimation>(); }
                return _anim;
            }
        }

        public VerletPhysics.VerletSliderJoint slider;

        public float fixedForce = 10f;

        public bool isFixed;

        public float fixedPosition;

        public float startGroundedY;
        public float groundedY;

        public float maxBoost = 1f;
        public bool isBoosting
        {
            get { return boost >= maxBoost; }
        }

        public float maxRotationVelocity = 500f;

        public float startRotationVelocity = 300f;

        public float rotationAccelerationMultiplier = 60f;

        public float startY = 0.7f;

        public float floatY = 0.14f;
        public float bounce = 0.5f;

        public float floatAccelerationMultiplier = 10f;
        public float groundAccelerationMultiplier = 20f;

        public float gravity = 10f;
        public float rotationDrag = 0.1f;
        public float positionDrag = 1f;

        private Vector3 position = Vector3.zero;

        public bool enableInput = true;

        public float groundFriction = 100f;

        public bool isGrounded;

        void Awake()
        {
            // Ground level is where the object sits in the scene. Then it is moved to x 0 and
            // world y startY.
            startGroundedY = transform.position.y;
            groundedY = transform.position.y;
            rotationVelocity = startRotationVelocity;

            position = Vector3.up * startY;
            transform.position = position;
        }

        private bool wasGroundedOnce;

        public SoundSource rotateSound;
        public SoundSource rotateBoostSound;
        public SoundDefinition bounceSound;

        void FixedUpdate()
        {
            UpdatePhysics();
        }

        bool prevGrounded;

        void UpdatePhysics()
        {
            // For example, slider position 0.05 gives input 0.5, and 0.1 or more gives 0.
            float input = Mathf.InverseLerp(0.1f, 0f, slider.GetSliderPosition());
            if (!enableInput)
            {
                input = 0;
            }

            isGrounded = position.y <= groundedY;

            if (!isFixed)
            {
                if (input > 0)
                {
                    // Input only raises spin. For example, input 0.5 with a maximum of 500
                    // guarantees at least 250.
                    rotationVelocity = Mathf.Max(rotationVelocity, Mathf.Abs(input) * maxRotationVelocity);
                }
                else
                {
                    // Without input, spin decays exponentially at rotationDrag per second.
                    rotationVelocity *= Mathf.Exp(-Time.deltaTime * rotationDrag);
                }

                // Caps positive spin at maxRotationVelocity.
                rotationVelocity = Mathf.Sign(rotationVelocity) * Mathf.Min(maxRotationVelocity, rotationVelocity);
            }

            // Equality holds only after the cap above has clamped spin to exactly the maximum, and
            // the height must be within 0.03 of floatY or above.
            if (rotationVelocity == maxRotationVelocity && position.y >= floatY - 0.03f)
            {
                boost = boost + Time.deltaTime;
            }
            else
            {
                boost = boost - Time.deltaTime;
            }
            // Boost stays between 0 and maxBoost, and isBoosting is true only at the top.
            boost = Mathf.Clamp(boost, 0, maxBoost);

            // Apply friction but not too much.
            if (isGrounded && input < 0.2f)
            {
                // Each friction step is limited to the current spin, so spin reaches zero without
                // reversing. For example, spin 1 against a step of 2 loses just 1.
                rotationVelocity += Mathf.Min(groundFriction * Time.deltaTime, Mathf.Abs(rotationVelocity)) * -Mathf.Sign(rotationVelocity);
            }


            float rotationNormalized = rotationVelocity / maxRotationVelocity;
            Vector3 acceleration = Vector3.zero;
            if (isFixed)
            {
                // Fixed mode is a spring toward fixedPosition with no gravity and no spin input.
                acceleration += Vector3.up * (fixedPosition - position.y) * fixedForce;
            }
            else
            {
                // Lift is input times the spin fraction times a multiplier that blends from the
                // float value at floatY to the ground value at groundedY. With the defaults that
                // is 10 up high and 20 on the ground.
                acceleration += Vector3.up * input * rotationNormalized * Mathf.Lerp(floatAccelerationMultiplier, groundAccelerationMultiplier, Mathf.InverseLerp(floatY, groundedY, position.y));
                // Gravity is cut to 20 percent until the first ground contact, so the object
                // descends slowly from its start height.
                acceleration += Vector3.down * gravity * (wasGroundedOnce ? 1 : 0.2f);
            }

            velocity += acceleration * Time.deltaTime;
            velocity *= Mathf.Exp(-Time.deltaTime * positionDrag);
            position += velocity * Time.deltaTime;

            if (isGrounded)
            {
                // On the ground, height is clamped to ground level and vertical speed is made
                // upward and scaled by bounce.
                position.y = Mathf.Max(position.y, groundedY);
                velocity.y = Mathf.Abs(velocity.y) * bounce;
                velocity.y = Mathf.Max(velocity.y, 0);

                if (!prevGrounded)
                {
                    // Volume comes from the post-bounce speed, with 0.02..0.3 mapped to 0..1, so
                    // 0.16 gives 0.5. It plays only on the step that lands.
                    float volumeNormalized = Mathf.InverseLerp(0.02f, 0.3f, Mathf.Abs(velocity.y));
                    if (volumeNormalized > 0)
                    {
                        bounceSound.Play(gameObject, volumeNormalized);
                    }
                }
            }
            prevGrounded = isGrounded;

            if (isGrounded)
            {
                wasGroundedOnce = true;
            }
        }

        private float rotationVelocity;
        private Vector3 velocity;
        private float boost;

        // Update is called once per frame
        void Update()
        {
            transform.position = position;
            // Animation frame rate is set directly to the spin value.
            anim.fps = rotationVelocity;

            float rotNormalized = Mathf.InverseLerp(0, maxRotationVelocity, rotationVelocity);
            rotateSound.instance.normalizedVolume = rotNormalized;
            rotateSound.instance.normalizedPitch = rotNormalized;
            float boostNormalized = Mathf.InverseLerp(0, maxBoost, boost);
            rotateBoostSound.instance.normalizedVolume = boostNormalized;
            rotateBoostSound.instance.normalizedPitch = boostNormalized;

            // Wobble strength grows from zero at the scene ground height to full at floatY.
            noise.amplitude.x = Mathf.Lerp(0f, 0.2f, Mathf.InverseLerp(startGroundedY, floatY, position.y));
            noise.amplitude.y = Mathf.Lerp(0f, 0.1f, Mathf.InverseLerp(startGroundedY, floatY, position.y));

            // The second term 2·b·(1−b), with b the boost fraction, peaks at b = 0.5. That gives
            // Lerp(0, 2, 0.5) = 1 extra speed, and the term falls back to 0 at full boost.
            noise.speed.x = Mathf.Lerp(0f, 0.6f, Mathf.InverseLerp(0, maxRotationVelocity, rotationVelocity)) + Mathf.Lerp(0f, 2f, 2 * Mathf.InverseLerp(0f, maxBoost, boost) * Mathf.InverseLerp(maxBoost, 0f, boost));
            // Vertical noise speed instead grows steadily with boost, up to 2 more at full boost.
            noise.speed.y = Mathf.Lerp(0.2f, 0.9f, Mathf.InverseLerp(0, maxRotationVelocity, rotationVelocity)) + Mathf.Lerp(0f, 2f, Mathf.InverseLerp(0f, maxBoost, boost));
        }
    }
}
