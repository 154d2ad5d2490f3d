/*
 * Measures unsigned distance to the plane through this transform that faces its forward axis.
 */
using UnityEngine;

namespace Neighbor
{
	public class SoundSourcePlane : SoundSourceShape
	{
		public float gizmoLineRadius = 10f;

		public override float GetDistance(Vector3 p)
		{
			Plane plane = new Plane(transform.forward, transform.position);
			return Mathf.Abs(plane.GetDistanceToPoint(p));
		}
	}
}
