/*
 * Drives a child sprite animation's frame rate from how fast the verlet body moves, using a leaky
 * accumulator of its speed so the animation speeds up and settles smoothly.
 */
using UnityEngine;

namespace FenvaLix
{
    public class HandleDynamics : MonoBehaviour
    {
        private VerletPhysics.VerletBody _verletBody;

        public VerletPhysics.VerletBody verletBody
        {
            get
            {
                if (!_verletBody) { _verletBody = GetComponent<VerletPhysics.VerletBody>(); }
                return _verletBody;
            }
        }

        private SpriteAnimation _spriteAnim;

        public SpriteAnimation spriteAnim
        {
            get
            {
                if (!_spriteAnim) { _spriteAnim = GetComponentInChildren<SpriteAnimation>(); }
                return _spriteAnim;
            }
        }

        public float minFps = 15f;
        public float maxFps = 60f;

        // Use this for initialization
        void Start()
        {

        }

        private float rotationSpeed;

        // Update is called once per frame
        void Update()
        {
            // Raw speed is added every frame and then decayed by e^-dt. A steady speed v therefore
            // settles near 60·v at 60 fps, and the result depends on frame rate.
            rotationSpeed += verletBody.velocity.magnitude * 1f;
            rotationSpeed *= Mathf.Exp(-Time.deltaTime * 1f);

            // Accumulated values from 0 to 5 map to minFps..maxFps, clamped. For example, 2.5
            // gives 37.5 with the defaults.
            spriteAnim.fps = Mathf.Lerp(minFps, maxFps, Mathf.InverseLerp(0, 5f, rotationSpeed));
        }
    }
}
