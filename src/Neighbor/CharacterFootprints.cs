using UnityEngine;

namespace Neighbor
{
	// Leaves a footprint where the character stands on each footstep event of its animation while its state
	// weighs enough.
	public class CharacterFootprints : MonoBehaviour
	{
		public float minAnimationWeightToTrigger = 0.3f;
		protected Footprints footprints;

		void Awake()
		{
			footprints = (Footprints)FindObjectOfType(typeof(Footprints));
		}

		void OnFootstep(AnimationEvent e)
		{
			if (enabled && e.animationState.weight >= minAnimationWeightToTrigger && footprints != null)
			{
				footprints.Add(transform.position, Quaternion.LookRotation(GeometryUtils.Orthogonal(transform.forward)));
			}
		}
	}
}
