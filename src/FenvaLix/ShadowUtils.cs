/*
 * Projects points onto a ShadowTarget's ground line along the light direction from ShadowSettings,
 * and finds the settings and target that apply to an object.
 */
using System;
using UnityEngine;

namespace FenvaLix
{
	public static class ShadowUtils
	{
		/// <summary>
		/// Lowers the ground by zDepth × distScaleFactor; zDepth 2 with 0.8 gives a y offset of
		/// -1.6.
		/// </summary>
		public static Matrix4x4 GetProjectionGroundOffsetMatrix(float zDepth, ShadowSettings shadowSettings)
		{
			return Matrix4x4.TRS(new Vector3(0, -zDepth * shadowSettings.distScaleFactor, 0), Quaternion.identity, Vector3.one);
		}

		public static Vector3 GetProjectedPoint(Vector3 point, ShadowSettings shadowSettings, ShadowTarget shadowTarget, float zDepth)
		{
			// The ground frame is the target's transform followed by the depth offset. The second
			// overload lets callers reuse one matrix and its inverse across many points.
			var groundMatrix = shadowTarget.transform.localToWorldMatrix * GetProjectionGroundOffsetMatrix(zDepth, shadowSettings);
			return GetProjectedPoint(point, shadowSettings, shadowTarget, groundMatrix, groundMatrix.inverse);
		}

		public static Vector3 GetProjectedPoint(Vector3 point, ShadowSettings shadowSettings, ShadowTarget shadowTarget, Matrix4x4 groundMatrix, Matrix4x4 groundMatrixInverse)
		{
			var target = groundMatrixInverse.MultiplyPoint3x4(point);

			// In ground space, x is sheared by tan(lightAngle + target z rotation) × height, and
			// height becomes lightAngleTanZ × y × distScaleFactor. z is dropped to 0. For example,
			// with angle -25 and no rotation, the point (0,1) maps to about (0.47,0), because
			// lightAngleZ 0 flattens it onto the line.
			target = new Vector3(target.x - Mathf.Tan((shadowSettings.lightAngle + shadowTarget.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad) * target.y,
				shadowSettings.lightAngleTanZ * target.y * shadowSettings.distScaleFactor
				);

			return groundMatrix.MultiplyPoint3x4(target);
		}

		/// <summary>
		/// Checks the object and its direct children, then repeats the same check on each ancestor.
		/// The last fallback is any ShadowSettings in the scene.
		/// </summary>
		public static ShadowSettings FindShadowSettings(GameObject obj)
		{
			var ss = obj.GetComponent<ShadowSettings>();
			if (ss)
				return ss;

			for (int i = 0; i < obj.transform.childCount; i++)
			{
				var ss2 = obj.transform.GetChild(i).GetComponent<ShadowSettings>();
				if (ss2)
					return ss2;
			}
			if(obj.transform.parent)
				return FindShadowSettings(obj.transform.parent.gameObject);

			return UnityEngine.Object.FindObjectOfType<ShadowSettings>();
		}

		public static ShadowTarget FindShadowTarget(GameObject obj)
		{
			// GetComponentInChildren also checks the object itself and all its descendants, before
			// moving up through the parents and then searching the whole scene.
			var st = obj.transform.GetComponentInChildren<ShadowTarget>();
			if (st)
				return st;

			if (obj.transform.parent)
				return FindShadowTarget(obj.transform.parent.gameObject);

			return UnityEngine.Object.FindObjectOfType<ShadowTarget>();
		}
	}
}
