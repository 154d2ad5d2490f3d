/*
 * Computes stereo pan, an optional left/right pitch shift and an optional distance volume from
 * where the target sits on screen. Each Update stores the results in the calculated fields. Unless
 * calculateOnly is set, it also writes them to the AudioSource on this object, which must exist.
 * The target is this transform unless externalTarget is set at Start.
 */
using UnityEngine;

namespace Neighbor
{
	public class PanSoundByScreenPosition : MonoBehaviour
	{
		public Transform listener;

		public Transform externalTarget;

		public float panWidth = 1f;

		public float dopplerAmount;

		public float dopplerCenterPoint = 0.5f;

		public float dopplerSmoothSpeed;

		public bool volumeTracksListenerDistance;

		public float minDistance;

		public float maxDistance;

		public float minSpatializedVolume = 0.05f;

		public bool calculateOnly;

		[System.NonSerialized]
		[HideInInspector]
		public float calculatedPan;

		[System.NonSerialized]
		[HideInInspector]
		public float calculatedVolume = 1f;

		[System.NonSerialized]
		[HideInInspector]
		public float calculatedDopplerPitch = 1f;

		private Transform target;

		private float targetPitch = 1f;

		private void Start()
		{
			if (externalTarget == null)
			{
				target = transform;
			}
			else
			{
				target = externalTarget;
			}
		}

		private void Update()
		{
			float x = NeighborCamera.main.WorldToViewportPoint(target.position).x;
			// Viewport x 0.75 with panWidth 1 gives pan 0.5; the screen centre gives 0.
			calculatedPan = (x * 2f - 1f) * panWidth;
			if (dopplerAmount != 0f)
			{
				// Left of the centre point raises pitch and right lowers it: dopplerAmount 0.1
				// gives 1.1 or 0.9.
				if (x < dopplerCenterPoint)
				{
					targetPitch = 1f + dopplerAmount;
				}
				else if (x == dopplerCenterPoint)
				{
					targetPitch = 1f;
				}
				else if (x > dopplerCenterPoint)
				{
					targetPitch = 1f - dopplerAmount;
				}
				// Eases from the source's current pitch, so the shift takes effect gradually at
				// dopplerSmoothSpeed.
				calculatedDopplerPitch = Mathf.Lerp(GetComponent<AudioSource>().pitch, targetPitch, dopplerSmoothSpeed * Time.deltaTime);
			}
			if (volumeTracksListenerDistance)
			{
				float distance = (listener.position - target.position).magnitude;
				// With min 2, max 12 and distance 7, t is 0.5 and volume is 0.525; inside min it
				// is 1 and beyond max it is minSpatializedVolume.
				float t = 1f - Mathf.InverseLerp(minDistance, maxDistance, distance);
				calculatedVolume = Mathf.Lerp(minSpatializedVolume, 1f, t);
			}
			// With calculateOnly set, another component can read the calculated fields without
			// this one touching the source.
			if (!calculateOnly)
			{
				GetComponent<AudioSource>().panStereo = calculatedPan;
				if (dopplerAmount > 0f)
				{
					GetComponent<AudioSource>().pitch = calculatedDopplerPitch;
				}
				if (volumeTracksListenerDistance)
				{
					GetComponent<AudioSource>().volume = calculatedVolume;
				}
			}
		}

		public void OnDrawGizmosSelected()
		{
			if (!volumeTracksListenerDistance)
			{
				return;
			}
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(transform.position, minDistance);
			Gizmos.color = new Color(0.5f, 0.5f, 0.5f);
			Gizmos.DrawWireSphere(transform.position, maxDistance);
		}
	}
}
