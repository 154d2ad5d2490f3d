using UnityEngine;

namespace Neighbor
{
	// Reads the slope of the ground under a character (colliders on the Ground layer): the surface's up,
	// forward and right, its pitch and roll under the character's heading, and the rotation that stands the
	// character on it. The character is on a slope when the ground tilts, up to maxAngle degrees.
	public class CharacterSlopeMovement : MonoBehaviour
	{
		public float maxAngle = 30;

		[System.NonSerialized]
		public bool onSlope;
		[System.NonSerialized]
		public Vector3 surfaceUp = Vector3.up, surfaceForward = Vector3.forward, surfaceRight = Vector3.right;
		[System.NonSerialized]
		public float surfacePitch, surfaceRoll;

		public Quaternion rotation { get { return CalculateRotation(); } }

		void LateUpdate()
		{
			RaycastHit hit;
			surfaceUp = Vector3.up;
			if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 2, 1 << LayerNames.Ground))
			{
				surfaceUp = hit.normal;
			}
			float tilt = Vector3.Angle(surfaceUp, Vector3.up);
			onSlope = tilt > 1 && tilt <= maxAngle;

			Vector3 heading = GeometryUtils.Orthogonal(transform.forward);
			surfaceForward = Vector3.ProjectOnPlane(heading, surfaceUp).normalized;
			surfaceRight = Vector3.Cross(surfaceUp, surfaceForward);
			surfacePitch = Mathf.Asin(Mathf.Clamp(surfaceForward.y, -1, 1)) * Mathf.Rad2Deg;
			surfaceRoll = Mathf.Asin(Mathf.Clamp(surfaceRight.y, -1, 1)) * Mathf.Rad2Deg;
		}

		// The character's heading, stood on the surface.
		public Quaternion CalculateRotation()
		{
			return Quaternion.LookRotation(surfaceForward, surfaceUp);
		}
	}
}
