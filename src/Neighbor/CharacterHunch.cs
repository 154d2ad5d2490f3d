/*
 * Bends a character's spine, head and shoulders forward or back by a smoothed hunch amount: the
 * inspector factor plus the strongest "Hunch" trigger zone the character is inside. Each
 * LateUpdate eases the amount, turns it into pitch and roll targets, and multiplies the result
 * onto the bones' current local rotations. On slopes the pose can follow the ground. FixedUpdate
 * zeroes the zone target before OnTriggerStay rebuilds it in the same physics step, so leaving
 * every zone lets the value fall back to the inspector factor alone.
 */
using UnityEngine;

namespace Neighbor
{
	public class CharacterHunch : MonoBehaviour
	{
		public float armFactor = 1;
		public float headFactor = 1;

		public Transform	torso, chest, neck, head;			

		public Transform	leftShoulder, rightShoulder;

		public float		factor;
		public float		acceleration = 10;
		
		public bool			useSlope = true;
		public bool			useHunchZones = true;

		[System.NonSerialized, HideInInspector]
		public float		factorSmoothed;
		[System.NonSerialized, HideInInspector]
		public float		pitch, roll;		

		protected float		zoneFactor;	
		protected float		zoneFactorTarget;

		protected float		factorVelocity;
		protected float		pitchVelocity;
		protected float		rollVelocity;

		protected CharacterSlopeMovement	slope;

		public void Awake()
		{
			slope = GetComponent<CharacterSlopeMovement>();
		}

		public void LateUpdate()
		{	
			float	factorTarget, pitchTarget, rollTarget;
			
			pitchTarget = rollTarget = 0;

			factorTarget = factor + zoneFactorTarget;
			factorSmoothed = Maths.AccelerateTowards(factorSmoothed, factorTarget, ref factorVelocity, acceleration);

			if (useSlope)
			{
				// Fraction of the slope limit, e.g. 15 degrees with maxAngle 30 gives 0.5, halfway
				// between the flat hunch and the slope pose; Mathf.Lerp clamps this, so steeper
				// ground counts as 1.
				float	times = Vector3.Angle(slope.surfaceUp, Vector3.up) / slope.maxAngle;

				// On flat ground each unit of factor gives 60 degrees of pitch, e.g. 0.5 gives
				// -30.
				pitchTarget = Mathf.Lerp(-factorSmoothed * 60, -slope.surfacePitch * Mathf.Abs(factorSmoothed), times);
				rollTarget = Mathf.Lerp(0, slope.surfaceRoll * Mathf.Abs(factorSmoothed), times);
			}
			else
			{
				pitchTarget = -factorSmoothed * 60;
				rollTarget = 0;
			}

			pitch = Maths.AccelerateTowards(pitch, pitchTarget, ref pitchVelocity, 360);
			roll = Maths.AccelerateTowards(roll, rollTarget, ref rollVelocity, 360);

			// Torso takes 80% and chest 20% of the pitch. With headFactor 1, neck and head each
			// take back half of it, so the head keeps its pitch while the body hunches.
			torso.localRotation *= Quaternion.Euler(0, pitch * 0.8f, roll);
			chest.localRotation *= Quaternion.Euler(0, pitch * 0.2f, roll * 0.2f);
			neck.localRotation *= Quaternion.Euler(0, -pitch/2 * headFactor, -roll/4 * headFactor);
			head.localRotation *= Quaternion.Euler(0, -pitch/2 * headFactor, -roll/4 * headFactor);			

			// Each shoulder takes only one sign of roll: negative roll on the left, positive roll
			// on the right.
			leftShoulder.localRotation *= Quaternion.Euler(pitch * armFactor, -(roll > 0 ? 0 : roll), 0);
			rightShoulder.localRotation *= Quaternion.Euler(-pitch * armFactor, roll < 0 ? 0 : roll, 0);
		}

		public void FixedUpdate()
		{
			zoneFactorTarget = 0;
		}

		public void OnTriggerStay(Collider other)
		{
			if (useHunchZones && other.tag == "Hunch")
			{
				CharacterHunchZone	zone;

				zone = other.GetComponent<CharacterHunchZone>();

				// Keeps the largest magnitude seen this step but takes its sign from the current
				// zone, e.g. -0.8 and then 0.3 gives +0.8.
				zoneFactorTarget = Mathf.Max(Mathf.Abs(zoneFactorTarget), Mathf.Abs(zone.factor)) * (zone.factor < 0 ? -1 : 1);
			}
		}		
	}
}
