using UnityEngine;

namespace Neighbor
{
	// Turns a character's head toward what it looks at: a manual point (a transform, or fixed angles from
	// its body) or else its default point of interest; within maxAngle of its body's heading, eased.
	public class CharacterPointOfInterest : MonoBehaviour
	{
		public Transform head;
		public Transform defaultPoi;
		public float maxAngle = 70;
		public float turnSpeed = 4;

		[System.NonSerialized]
		public bool manual;
		[System.NonSerialized]
		public Transform poi;
		[System.NonSerialized]
		public bool useEulers;
		[System.NonSerialized]
		public Vector3 eulers;
		[System.NonSerialized]
		public bool disabled;

		protected Quaternion look = Quaternion.identity;

		void LateUpdate()
		{
			if (head == null)
			{
				return;
			}

			Quaternion wanted = Quaternion.identity;
			Transform point = manual ? poi : defaultPoi;
			if (!disabled && manual && useEulers)
			{
				wanted = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			}
			else if (!disabled && point != null)
			{
				Vector3 local = transform.InverseTransformDirection(point.position - head.position);
				if (local.sqrMagnitude > 0.0001f && Vector3.Angle(Vector3.forward, local) <= maxAngle)
				{
					wanted = Quaternion.LookRotation(local);
				}
			}
			look = Quaternion.Lerp(look, wanted, turnSpeed * Time.deltaTime);
			head.rotation = transform.rotation * look;
		}
	}
}
