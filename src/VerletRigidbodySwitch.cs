/*
 * Hands a body between the verlet solver and Rigidbody2D: the rigidbody goes kinematic while the
 * verlet body and joint run, and velocity is copied across on each switch.
 */
using UnityEngine;
using VerletPhysics;

public class VerletRigidbodySwitch : MonoBehaviour {

	public bool useVerlet = true;

	void Awake () {
		Switch (useVerlet);
	}

	void Update() {
	}

	public void Switch(bool newUseVerlet) {
		useVerlet = newUseVerlet;

		VerletBody body = GetComponent<VerletBody>();
		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		rigidbody.isKinematic = useVerlet;
		body.enabled = useVerlet;
		GetComponent<VerletJoint>().enabled = useVerlet;

		if (useVerlet) {
			body.velocity = rigidbody.velocity;
		} else {
			rigidbody.velocity = body.velocity;
		}
	}
}
