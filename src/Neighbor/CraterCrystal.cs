/*
 * Drives the floating crystal cursor along a NavMeshAgent path without letting the agent move the
 * transform. It also animates the crystal's hover, spin, wobble, bob and flash each frame. Update
 * eases the transform toward agent.nextPosition through positionVelocity, and isMoving and
 * atSelectedThing read back the velocity and distance this easing leaves. Marker.main sends its
 * target choice through OnTargetSet. Marker drops reach OnMarkerDropped, and "display-marker"
 * events reach Pulse, which shares flashTime with the shader flash. MoveTo teleports the crystal
 * and clears the carried velocities so the next frame's easing starts from rest.
 */
using UnityEngine;

namespace Neighbor {
public class CraterCrystal : MonoBehaviour {
	public static CraterCrystal main;

	public bool isMoving {
		get {
			// Stays true while any easing velocity remains, and turns false only once the velocity
			// reaches exactly zero.
			return positionVelocity.sqrMagnitude > 0;
		}
	}

	public bool atSelectedThing {
		get {
			if (ThingInTheWorld.selected != null) {
				float selectedThreshold;
				Vector2 ptSelected, ptCrystal;
				
				// Dweller's threshold is his agent radius plus 0.6, so radius 0.5 gives 1.1. That
				// is just beyond the radius-plus-0.5 offset OnTargetSet places the crystal at. Any
				// other thing uses the inspector selectionThreshold.
				if (ThingInTheWorld.selected.gameObject == dweller.gameObject)
					selectedThreshold = dweller.agent.radius + 0.6f;
				else
					selectedThreshold = selectionThreshold;
				
				// Distance is measured on the ground plane (x, z), so hover height and terrain
				// height differences do not count.
				ptSelected = new Vector2(ThingInTheWorld.selected.transform.position.x, ThingInTheWorld.selected.transform.position.z);
				ptCrystal = new Vector2(transform.position.x, transform.position.z);
				
				// The crystal must also have come fully to rest before it counts as being at the
				// selection.
				return Vector2.Distance(ptSelected, ptCrystal) < selectedThreshold && isMoving == false;
			}
			
			return false;
		}
	}
	
	public CharacterManager dweller;
	public CharacterManager sam;
	public Transform crystal;
	public Transform focus;
	public Transform poi;
	public float scale;
	public float spinSpeed;
	public float wobbleSpeed;
	public float wobbleAmplitude;
	public float bobSpeed;
	public float bobAmplitude;
	[System.NonSerialized]
	public NavMeshAgent agent;
	[System.NonSerialized]
	public float hover, hoverTarget;
	[System.NonSerialized]
	public float pulse, pulseTarget;
	public float acceleration;
	[System.NonSerialized]
	public ThingHotspot hoverHotspot;
	public float minHover;
	
	[System.NonSerialized]
	public Vector3 positionVelocity;
	protected Vector3 initialEulers;
	protected float flashTime;
	protected bool brakePulse;
	protected float hoverVelocity, pulseVelocity;
	
	/// <summary>
	/// Marker position at the previous drop, compared against sameDropThreshold to tell a
	/// repositioning from a new destination.
	/// </summary>
	protected Vector3 lastMarkerDrop;
	public float sameDropThreshold;
	public float poiHeight;
	public float selectionThreshold;
	protected bool stopped;
	public GameObject graphic;

	public void Awake() {
		// The first instance claims the static; later instances still run but are not reachable
		// through main.
		if (main == null)
			main = this;
		agent = GetComponent<NavMeshAgent>();
		// The agent only plans the path; Update moves the transform itself by easing toward
		// nextPosition.
		agent.updatePosition = false;
		agent.updateRotation = false;
		stopped = true;
	}
	
	public void Start() {
		// Captured once so the wobble in Update is added to the authored rotation instead of
		// accumulating.
		initialEulers = crystal.parent.localEulerAngles;
		EventManager.AddEventListener("display-marker", Pulse);
		EventManager.AddEventListener("marker-dropped", OnMarkerDropped);
		Marker.main.OnTargetSet = OnTargetSet;
		lastMarkerDrop = Marker.main.transform.position;
	}
	
	public void Update() {
		// Check for state change
		if (agent.remainingDistance == 0 && !stopped) {
			stopped = true;
		} else if (agent.remainingDistance > 0 && stopped) {
			stopped = false;
		}
		
		// Hover response to terrain
		hoverTarget = 0;
		RaycastHit hit;
		// Casts down from 10 units above against the Thing layer only. A ThingHotspot supplies its
		// own hover offset; otherwise the crystal lifts by the hit height minus its own y, e.g. a
		// hit at 2.3 with the crystal at 2.0 gives 0.3. A miss leaves the target at 0.
		if (Physics.Raycast(transform.position + Vector3.up * 10, -Vector3.up, out hit, Mathf.Infinity, 1 << LayerNames.Thing)) {
			hoverHotspot = hit.collider.GetComponent<ThingHotspot>();
			if (hoverHotspot != null)
				hoverTarget = hoverHotspot.hoverOffset;
			else
				hoverTarget = hit.point.y - transform.position.y;
		} else {
			hoverHotspot = null;
		}
		
		// Hover transition
		hover = Mathf.SmoothDamp(hover, hoverTarget, ref hoverVelocity, 0.2f);
		pulse = Mathf.SmoothDamp(pulse, pulseTarget, ref pulseVelocity, 0.2f);
		crystal.parent.localPosition = new Vector3(0, 0, hover);
		
		// Visual response
		crystal.localEulerAngles = new Vector3(0, 0, Time.time * spinSpeed);
		focus.localEulerAngles = new Vector3(270, 0,Time.time *  spinSpeed);
		crystal.localScale = Vector3.one * scale;
		crystal.parent.localEulerAngles = initialEulers +
			new Vector3(0, Mathf.Cos(Time.time * wobbleSpeed) * wobbleAmplitude, 0);
		crystal.localPosition = new Vector3(0, 0, 
			(Mathf.Sin(Time.time * bobSpeed) * 0.5f + 0.5f) * bobAmplitude);

		// flashTime decays from 1 to 0 over two seconds, and it is cubed so the flash falls off
		// fast, e.g. 0.5 contributes 0.125. The cosine term adds a flicker scaled by pulse.
		flashTime = Mathf.MoveTowards(flashTime, 0, Time.deltaTime / 2);
		float flash = (Mathf.Cos(Time.time * 10) * 0.5f + 0.5f) * pulse;
		Shader.SetGlobalFloat("_CursorFlash", flashTime * flashTime * flashTime + flash);

		// Position
		transform.position = Maths.AccelerateTowards(transform.position, agent.nextPosition, 
			ref positionVelocity, acceleration);

		// Once a trip longer than 3 units is under way, arrival fires one Pulse when the easing
		// velocity reaches exactly zero; short hops never flash.
		if (agent.remainingDistance > 3) {
			brakePulse = true;
		}
		
		if (positionVelocity.sqrMagnitude == 0 && brakePulse) {
			brakePulse = false;
			Pulse();
		}
	}

	public void LateUpdate() {
		Vector3 p = poi.position;
		// Sits a little above Dweller
		p.y = dweller.transform.position.y + poiHeight;
		poi.position = p;
	}

	/// <summary>
	/// Target hook for Marker.main: returns the point unchanged unless Dweller or Sam is selected.
	/// In that case it returns a point in front of that character, 0.5 or 1.0 beyond its agent
	/// radius.
	/// </summary>
	public Vector3 OnTargetSet(Vector3 p) {
		Vector3 r = p;
		// If user selected Dweller, move next to him
		if (ThingInTheWorld.selected != null) {
			if (ThingInTheWorld.selected.gameObject == dweller.gameObject) {
				r = dweller.transform.position + dweller.transform.forward * (dweller.agent.radius + 0.5f);
			}
			if (ThingInTheWorld.selected.gameObject == sam.gameObject) {
				r = sam.transform.position + sam.transform.forward * (sam.agent.radius + 1.0f);
			}
		}
		
		return r;
	}
	
	public void OnMarkerDropped() {
		if (ThingInTheWorld.selected == null) { // User is not interacting
			// Drops made while a thing is selected only refresh lastMarkerDrop.
			float dropDistance = Vector3.Distance(Marker.main.transform.position, lastMarkerDrop);
			
			// A drop within sameDropThreshold of the last one draws the follower close and flashes
			// both marker and crystal. A farther drop pushes the follower away instead.
			if (dropDistance < sameDropThreshold) { // This is a repositioning
				dweller.follower.DrawClose();
				EventManager.TriggerEvent("display-marker");
				Pulse();
			} else {
				dweller.follower.PushAway();
			}
		}
		// Refreshed on every drop, including ignored ones, so the next comparison is against the
		// latest drop.
		lastMarkerDrop = Marker.main.transform.position;
	}
	
	public void Pulse() {
		flashTime = 1;
	}
	
	public void MoveTo(Vector3 p) {
		agent.enabled = false;
		transform.position = p;
		// Zeroing the carried velocities stops the next Update from continuing the pre-jump
		// position, hover or pulse motion.
		positionVelocity = Vector3.zero;
		hoverVelocity = 0;
		pulseVelocity = 0;
		agent.enabled = true;
	}
	
	public void MoveTo(Transform tr) {
		MoveTo(tr.position);
	}
	
	public void MoveTo(string name) {
		MoveTo(transform.Find("/" + name));
	}
}

}
