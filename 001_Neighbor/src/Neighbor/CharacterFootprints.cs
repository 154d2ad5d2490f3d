using UnityEngine;

namespace Neighbor
{
	// Leaves a footprint where the character stands on each footstep event of its animation.
	public class CharacterFootprints : MonoBehaviour
	{
		protected Footprints footprints;

		void Awake()
		{
			footprints = (Footprints)FindObjectOfType(typeof(Footprints));
		}

		void OnFootstep(AnimationEvent e)
		{
			if (enabled && footprints != null)
			{
				footprints.Add(transform.position, Quaternion.LookRotation(GeometryUtils.Orthogonal(transform.forward)));
			}
		}
	}
}
