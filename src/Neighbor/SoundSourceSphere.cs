using UnityEngine;

namespace Neighbor
{
	/// <summary>
	/// Distance to the sphere's surface, and zero anywhere inside it.
	/// </summary>
	public class SoundSourceSphere : SoundSourceShape
	{
		public float radius;

		public override float GetDistance(Vector3 p)
		{
			return Mathf.Max(Vector3.Distance(p, transform.position) - radius, 0f);
		}
	}
}
