/*
 * Drives a rocket body from two slider joints. Each frame, the slider positions set the activation
 * of the two thrusters. Each physics step, the particle emission and a constant force are switched
 * on only while started, and that force's upward part keeps growing. A centering force also pulls
 * the body toward x = 0 on every step.
 */
using UnityEngine;

namespace FenvaLix {
	public class Rocket : MonoBehaviour {
		public GameObject startSpriteObj;
		public GameObject spaceSpriteObj;
		public VerletPhysics.VerletSliderJoint leftSlider;
		public VerletPhysics.VerletSliderJoint rightSlider;
		public Thruster leftThruster;
		public Thruster rightThruster;
		public ParticleSystem particles;

		public float correctForce = 10;	

		public bool started;

		private ConstantForce2D _constantForce;
		public ConstantForce2D constantForce {
			get {
				if (!_constantForce) {
					_constantForce = GetComponent<ConstantForce2D>();
				}
				return _constantForce;
			}
		}

		private Rigidbody2D _rb2d;
		public Rigidbody2D rb2d {
			get {
				if (!_rb2d) {
					_rb2d = GetComponent<Rigidbody2D>();
				}
				return _rb2d;
			}
		}
		void OnEnable () {

		}

		void OnDisable () {
			
		}


		float activeTime = 0;
		void Update () {
			activeTime += Time.deltaTime;

			// For the first 0.1 s of updates the thrusters keep whatever activation they already
			// had.
			if (activeTime < 0.1f) {
				return;
			}

			// The bounds are reversed, so slider position 0 gives activation 1, 0.05 gives 0.5 and
			// 0.1 or more gives 0, with the result clamped.
			leftThruster.normalizedActivation = Mathf.InverseLerp(0.1f, 0, leftSlider.GetSliderPosition());
			rightThruster.normalizedActivation = Mathf.InverseLerp(0.1f, 0, rightSlider.GetSliderPosition());
		}

		void FixedUpdate() {
			var emission = particles.emission;
			emission.enabled = started;
			constantForce.enabled = started;

			if (started) {
				var rf = constantForce.relativeForce;
				// Grows by 0.055 per simulated second, e.g. 0.0011 per step at a 0.02 s fixed
				// step.
				rf.y += Time.fixedDeltaTime * 0.055f;
				constantForce.relativeForce = rf;
			}

			// Acts like a spring toward x = 0 and runs even before started: at x = 2 with
			// correctForce 10, the body is pushed with -20 along x.
			rb2d.AddForce(Vector2.right * -transform.position.x * correctForce);
		}
	}
}
