/*
 * Light parameters used by shadow projection. lightAngle and lightAngleTanZ feed
 * ShadowUtils.GetProjectedPoint, and distScaleFactor scales depth offsets.
 */
using UnityEngine;

namespace FenvaLix
{
	public class ShadowSettings : MonoBehaviour
	{
		public float lightAngle = -25f;
		public float lightAngleZ = 0;
		float? _lightAngleTanZ;
		public float distScaleFactor = 0.8f;

		public float lightAngleTanZ
		{
			get
			{
				// The tangent is cached after the first read, except in the editor, where it is
				// recomputed on every read. For example, lightAngleZ 45 gives 1.
				if (_lightAngleTanZ == null || Application.isEditor)
				{
					_lightAngleTanZ = Mathf.Tan(lightAngleZ * Mathf.Deg2Rad);
				}
				return _lightAngleTanZ.Value;
			}
		}
	}
}
