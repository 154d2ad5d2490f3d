/*
 * Fakes positional audio on a 2D AudioSource. Each frame it measures listener distance, to the
 * nearest child shape if there are any and otherwise to this transform, and maps it between min
 * and max volume. A timed fade factor, started by FadeIn or FadeOut, scales the result, and the
 * pan follows the sound's screen offset from the listener. Results land in the calculated fields
 * and, unless calculateOnly is set, on the source.
 */
using System.Globalization;
using UnityEngine;

namespace Neighbor
{
	[RequireComponent(typeof(AudioSource))]
	public class Spatialized2DSound : MonoBehaviour
	{
		public enum PanBehavior
		{
			None,
			AlwaysPan,
			NarrowPanningWhenClose
		}

		public enum FalloffCurve
		{
			Linear,
			Exponential
		}

		public Transform listener;

		public FalloffCurve falloffCurve;

		public float minDistance;

		public float maxDistance = 10f;

		public float minVolume;

		public float maxVolume = 1f;

		public PanBehavior panBehavior = PanBehavior.AlwaysPan;

		public float panWidth = 1f;

		public bool calculateOnly;

		[System.NonSerialized]
		[HideInInspector]
		public float calculatedPan;

		[System.NonSerialized]
		[HideInInspector]
		public float calculatedVolume = 1f;

		[System.NonSerialized]
		[HideInInspector]
		public float volumeFactor = 1f;

		[System.NonSerialized]
		[HideInInspector]
		public float normalizedDistance;

		private Vector3 listenerPosition = Vector3.zero;

		private Vector3 soundPosition = Vector3.zero;

		/// <summary>
		/// Includes any shape on this object itself, since GetComponentsInChildren searches the
		/// root too.
		/// </summary>
		private SoundSourceShape[] soundSourceShapes;

		/// <summary>
		/// 1 fades in, −1 fades out, and 0 leaves volumeFactor at its current value, which starts
		/// at 1.
		/// </summary>
		private int fadeDirection;

		private float fadeDuration;

		private float fadeElapsed;

		private void Awake()
		{
			soundSourceShapes = GetComponentsInChildren<SoundSourceShape>();
		}

		private void Update()
		{
			listenerPosition = listener.position;
			soundPosition = transform.position;
			float distance = Vector3.Distance(listenerPosition, soundPosition);
			// The nearest shape wins, and its position replaces this transform's for panning.
			if (soundSourceShapes.Length > 0)
			{
				distance = float.PositiveInfinity;
				foreach (SoundSourceShape soundSourceShape in soundSourceShapes)
				{
					float shapeDistance = soundSourceShape.GetDistance(listenerPosition);
					if (shapeDistance < distance)
					{
						distance = shapeDistance;
						soundPosition = soundSourceShape.transform.position;
					}
				}
			}
			// Near is 1 and far is 0: with min 1, max 11 and distance 6 this gives 0.5, and
			// Exponential squares it to 0.25.
			normalizedDistance = 1f - Mathf.InverseLerp(minDistance, maxDistance, distance);
			if (falloffCurve == FalloffCurve.Exponential)
			{
				normalizedDistance *= normalizedDistance;
			}
			// Elapsed time keeps growing after a fade ends, so the factor stays clamped at 1 or 0
			// until the next FadeIn or FadeOut.
			fadeElapsed += Time.deltaTime;
			if (fadeDirection == 1)
			{
				// A 2 s fade at 0.5 s elapsed gives a factor of 0.25.
				volumeFactor = Mathf.Clamp01(Mathf.InverseLerp(0f, fadeDuration, fadeElapsed));
			}
			else if (fadeDirection == -1)
			{
				volumeFactor = 1f - Mathf.Clamp01(Mathf.InverseLerp(0f, fadeDuration, fadeElapsed));
			}
			// With min 0, max 1, normalized 0.25 and factor 0.5, the volume is 0.125.
			calculatedVolume = Mathf.Lerp(minVolume, maxVolume, normalizedDistance) * volumeFactor;
			if (panBehavior != PanBehavior.None)
			{
				// Pan comes from the screen x difference, so a sound a quarter screen right of the
				// listener pans 0.25 × panWidth.
				float soundX = NeighborCamera.main.WorldToViewportPoint(soundPosition).x;
				float listenerX = NeighborCamera.main.WorldToViewportPoint(listenerPosition).x;
				float offsetX = soundX - listenerX;
				if (panBehavior == PanBehavior.AlwaysPan)
				{
					calculatedPan = offsetX * panWidth;
				}
				else if (panBehavior == PanBehavior.NarrowPanningWhenClose)
				{
					// Scaling by normalizedDistance gives full width at or inside minDistance and
					// shrinks to zero at maxDistance.
					calculatedPan = offsetX * panWidth * normalizedDistance;
				}
			}
			if (!calculateOnly)
			{
				GetComponent<AudioSource>().volume = calculatedVolume;
				GetComponent<AudioSource>().panStereo = calculatedPan;
			}
		}

		/// <summary>
		/// Public so that SoundSourceShape children can call it. It draws each plane's cross and
		/// its min and max bands, and each sphere's radius rings, or plain rings around this
		/// transform when there are no shapes.
		/// </summary>
		public void OnDrawGizmosSelected()
		{
			if (GetComponentsInChildren<SoundSourceShape>().Length > 0)
			{
				foreach (SoundSourcePlane soundSourcePlane in GetComponentsInChildren<SoundSourcePlane>())
				{
					Gizmos.color = Color.white;
					Gizmos.DrawLine(soundSourcePlane.transform.position - soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius, soundSourcePlane.transform.position + soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius);
					Gizmos.DrawLine(soundSourcePlane.transform.position - soundSourcePlane.transform.up * soundSourcePlane.gizmoLineRadius, soundSourcePlane.transform.position + soundSourcePlane.transform.up * soundSourcePlane.gizmoLineRadius);
					Gizmos.color = new Color(0.5f, 0.5f, 0.5f);
					Gizmos.DrawLine(soundSourcePlane.transform.position + soundSourcePlane.transform.forward * maxDistance - soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius, soundSourcePlane.transform.position + soundSourcePlane.transform.forward * maxDistance + soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius);
					Gizmos.DrawLine(soundSourcePlane.transform.position - soundSourcePlane.transform.forward * maxDistance - soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius, soundSourcePlane.transform.position - soundSourcePlane.transform.forward * maxDistance + soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius);
					if (minDistance > 0f)
					{
						Gizmos.DrawLine(soundSourcePlane.transform.position + soundSourcePlane.transform.forward * minDistance - soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius, soundSourcePlane.transform.position + soundSourcePlane.transform.forward * minDistance + soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius);
						Gizmos.DrawLine(soundSourcePlane.transform.position - soundSourcePlane.transform.forward * minDistance - soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius, soundSourcePlane.transform.position - soundSourcePlane.transform.forward * minDistance + soundSourcePlane.transform.right * soundSourcePlane.gizmoLineRadius);
					}
				}
				foreach (SoundSourceSphere soundSourceSphere in GetComponentsInChildren<SoundSourceSphere>())
				{
					Gizmos.color = Color.white;
					Gizmos.DrawWireSphere(soundSourceSphere.transform.position, soundSourceSphere.radius);
					Gizmos.color = new Color(0.5f, 0.5f, 0.5f);
					Gizmos.DrawWireSphere(soundSourceSphere.transform.position, soundSourceSphere.radius + maxDistance);
					if (minDistance > 0f)
					{
						Gizmos.color = new Color(0.5f, 0.5f, 0.5f);
						Gizmos.DrawWireSphere(soundSourceSphere.transform.position, soundSourceSphere.radius + minDistance);
					}
				}
				return;
			}
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(transform.position, maxDistance);
			if (minDistance > 0f)
			{
				Gizmos.color = new Color(0.5f, 0.5f, 0.5f);
				Gizmos.DrawWireSphere(transform.position, minDistance);
			}
		}

		/// <summary>
		/// The duration is text, parsed with the invariant culture so "0.5" needs a dot; text that
		/// isn't a number throws.
		/// </summary>
		public void FadeIn(string duration)
		{
			fadeDuration = float.Parse(duration, CultureInfo.InvariantCulture);
			fadeElapsed = 0f;
			fadeDirection = 1;
		}

		public void FadeOut(string duration)
		{
			fadeDuration = float.Parse(duration, CultureInfo.InvariantCulture);
			fadeElapsed = 0f;
			fadeDirection = -1;
		}
	}
}
