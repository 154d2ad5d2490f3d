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

		private SoundSourceShape[] soundSourceShapes;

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
			soundPosition = base.transform.position;
			float num = Vector3.Distance(listenerPosition, soundPosition);
			if (soundSourceShapes.Length > 0)
			{
				num = float.PositiveInfinity;
				SoundSourceShape[] array = soundSourceShapes;
				foreach (SoundSourceShape soundSourceShape in array)
				{
					float distance = soundSourceShape.GetDistance(listenerPosition);
					if (distance < num)
					{
						num = distance;
						soundPosition = soundSourceShape.transform.position;
					}
				}
			}
			normalizedDistance = 1f - Mathf.InverseLerp(minDistance, maxDistance, num);
			if (falloffCurve == FalloffCurve.Exponential)
			{
				normalizedDistance *= normalizedDistance;
			}
			fadeElapsed += Time.deltaTime;
			if (fadeDirection == 1)
			{
				volumeFactor = Mathf.Clamp01(Mathf.InverseLerp(0f, fadeDuration, fadeElapsed));
			}
			else if (fadeDirection == -1)
			{
				volumeFactor = 1f - Mathf.Clamp01(Mathf.InverseLerp(0f, fadeDuration, fadeElapsed));
			}
			calculatedVolume = Mathf.Lerp(minVolume, maxVolume, normalizedDistance) * volumeFactor;
			if (panBehavior != PanBehavior.None)
			{
				float x = NeighborCamera.main.WorldToViewportPoint(soundPosition).x;
				float x2 = NeighborCamera.main.WorldToViewportPoint(listenerPosition).x;
				float num2 = x - x2;
				if (panBehavior == PanBehavior.AlwaysPan)
				{
					calculatedPan = num2 * panWidth;
				}
				else if (panBehavior == PanBehavior.NarrowPanningWhenClose)
				{
					calculatedPan = num2 * panWidth * normalizedDistance;
				}
			}
			if (!calculateOnly)
			{
				GetComponent<AudioSource>().volume = calculatedVolume;
				GetComponent<AudioSource>().panStereo = calculatedPan;
			}
		}

		public void OnDrawGizmosSelected()
		{
			if (GetComponentsInChildren<SoundSourceShape>().Length > 0)
			{
				SoundSourcePlane[] componentsInChildren = GetComponentsInChildren<SoundSourcePlane>();
				foreach (SoundSourcePlane soundSourcePlane in componentsInChildren)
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
				SoundSourceSphere[] componentsInChildren2 = GetComponentsInChildren<SoundSourceSphere>();
				foreach (SoundSourceSphere soundSourceSphere in componentsInChildren2)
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
			Gizmos.DrawWireSphere(base.transform.position, maxDistance);
			if (minDistance > 0f)
			{
				Gizmos.color = new Color(0.5f, 0.5f, 0.5f);
				Gizmos.DrawWireSphere(base.transform.position, minDistance);
			}
		}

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
