/*
 * Vector helpers for projecting directions and points onto planes, taking 2D perpendiculars, and
 * converting between Vector2 and Vector3.
 */
using UnityEngine;

namespace Neighbor
{
	public class GeometryUtils {
		static public Vector3 Orthogonal(Vector3 forward, Vector3 normal) {
			Vector3 o = forward.normalized;
			Plane p = new Plane(normal.normalized, Vector3.zero);

			// Subtracting forward's distance along the normal removes its normal component. For
			// example, forward (0,1,1) with normal up gives d ≈ 0.707 and result (0,0,1).
			float d = p.GetDistanceToPoint(o);
			return (o + p.normal * -d).normalized;
		}

		static public Vector3 Orthogonal(Vector3 forward) {
			return Orthogonal(forward, Vector3.up);
		}

		static public Vector2 Perpendicular(Vector2 v) {
			// Rotates 90 degrees clockwise, so (1,0) becomes (0,-1).
			return new Vector2(v.y, -v.x);
		}

		static public Vector3 ProjectOntoPlane(Vector3 p, Vector3 o, Vector3 n) {
			// Projects p onto plane defined by o and n
			var plane = new Plane(n.normalized, o);
			// Subtracts p's signed distance along the unit normal, leaving the closest point on
			// the plane.
			return p - plane.normal * plane.GetDistanceToPoint(p);
		}

		static public Vector2 ToVector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		static public Vector3 ToVector3(Vector2 v, float z = 0) {
			return new Vector3(v.x, v.y, z);
		}
	}
}
