/*
 * Animates the ground marker. A pulse moves it to Marker.main's position and expands a ring that
 * fades over one second, while a spinning point fades in and out through a smoothed pointTime.
 * "display-marker" triggers the pulse and "clear-marker" hides the point. Update also hides the
 * point once Marker.main's follower is within 2 units.
 */
using UnityEngine;

namespace Neighbor {
public class CraterMarker : MonoBehaviour {
	public static CraterMarker main;
	
	protected float pulseTime;
	
	protected Transform circle;
	protected Transform point;
	protected Renderer circleRenderer;
	protected Renderer pointRenderer;
	
	protected float pointTime, pointTimeTarget;
	protected float pointVelocity;
	
	public void Awake() {
		if (main == null)
			main = this;
		circle = transform.Find("Circle");
		circleRenderer = circle.GetComponent<Renderer>();
		point = transform.Find("Point");
		pointRenderer = point.GetComponent<Renderer>();
	}
	
	public void Start() {
		EventManager.AddEventListener("display-marker", Pulse);
		EventManager.AddEventListener("clear-marker", Hide);
	}

	public void Pulse() {
		transform.position = Marker.main.transform.position;
		pulseTime = 1;
		pointTimeTarget = 1;
	}
	
	public void Show() {
		pointTimeTarget = 1;
	}
	
	public void Hide() {
		pointTimeTarget = 0;
	}
	
	public void Update() {
		// Animations
		pointTime = Mathf.SmoothDamp(pointTime, pointTimeTarget, ref pointVelocity, 
		                             pointTimeTarget > 0 ? 0.1f : 0.5f);
		// pulseTime falls from 1 to 0 in one second. The ring grows from scale 0 to 5 as it falls,
		// and the ring's albedo is pulseTime cubed times a 10 Hz flicker.
		pulseTime = Mathf.MoveTowards(pulseTime, 0, Time.deltaTime);
		
		// Pulse
		float point = Mathf.Lerp(0, 1, Mathf.Sin(Time.time * Mathf.PI * 20) * 0.5f + 0.5f);
		this.point.localEulerAngles = new Vector3(-90, 0, Time.time * Mathf.PI * 10);

		// Hide when Sam's gotten to the marker
		if (Vector3.Distance(transform.position, Marker.main.follower.transform.position) < 2)
			pointTimeTarget = 0;
		
		circle.localScale = Vector3.one * Mathf.Lerp(5, 0, pulseTime);
		circleRenderer.material.SetFloat("_Albedo", Mathf.Lerp(0, 1, pulseTime * pulseTime * pulseTime) * point);
		pointRenderer.material.SetFloat("_Albedo", pointTime);
	}
}
	
}
