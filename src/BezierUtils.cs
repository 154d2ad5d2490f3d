/*
 * Stateless cubic Bezier helpers. They map overall progress to a segment index and a local
 * fraction, and evaluate curve positions and normalised tangents one axis at a time.
 */
using UnityEngine;

public static class BezierUtils {
	public static void GetLerpInSegments(float t, int segmentCount, out int segmentId, out float segmentLerp) {
		// A t of exactly 1 would otherwise give segmentId = segmentCount, one past the last
		// segment; this branch keeps it on the last segment at its end. Example: t 0.5 with 4
		// segments gives lt 2, id 2, lerp 0.
		if(t == 1) {
			segmentId = segmentCount - 1;
			segmentLerp = 1;
		} else {
			var lt = Mathf.Lerp(0, segmentCount, t);
			segmentLerp = lt % 1f;
			segmentId = Mathf.FloorToInt(lt);
		}
	}

	// Given a start point, two control points and end point calculate the point on the curve for t. t is between 0 and 1.
	public static float GetPointOnBezierCurve(float t, float p0, float p1, float p2, float p3) {
		// The Bernstein weights (1-t)^3, 3t(1-t)^2, 3t^2(1-t) and t^3 sum to 1, so t 0 returns p0
		// and t 1 returns p3.
		var newPosition = 0f;
		float invt = 1 - t;
		newPosition += p0 * invt * invt * invt;
		newPosition += p1 * t * 3 * invt * invt;
		newPosition += p2 * 3 * t * t * invt;
		newPosition += p3 * t * t * t;

		return newPosition;
	}

	public static Vector3 GetPointOnBezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
		var newPosition = Vector3.zero;
		float invt = 1 - t;
		newPosition += p0 * invt * invt * invt;
		newPosition += p1 * t * 3 * invt * invt;
		newPosition += p2 * 3 * t * t * invt;
		newPosition += p3 * t * t * t;

		return newPosition;
	}

	public static Vector3 GetTangentOnBezierCurve(float t, Vector3 a, Vector3 b, Vector3 c, Vector3 d) {
		// The derivative at t 1 is 3(d - c), so this shortcut gives the same direction.
		if(t == 1)
			return (d - c).normalized;

		return new Vector3(
			GetTangentOnBezierCurve(t, a.x, b.x, c.x, d.x),
			GetTangentOnBezierCurve(t, a.y, b.y, c.y, d.y),
			GetTangentOnBezierCurve(t, a.z, b.z, c.z, d.z)
			).normalized;
	}

	public static float GetTangentOnBezierCurve(float t, float a, float b, float c, float d) {
		// Power-form coefficients of the cubic; the result is its unnormalised derivative 3a1 t^2
		// + 2b1 t + c1.
		var a1 = (d - 3 * c + 3 * b - a);
		var b1 = (3 * c - 6 * b + 3 * a);
		var c1 = (3 * b - 3 * a);
		var tangent = 3 * a1 * t * t + 2 * b1 * t + c1;
		return tangent;
	}
}
