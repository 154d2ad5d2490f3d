/*
 * Makes this character walk to a selected thing, wait for the crystal, then run the thing's
 * blocking interaction. "thing-selected" sends the follower to the hotspot's examine position, and
 * arriving there raises "thing-reached". OnThingReached interacts at once if the crystal is
 * already beside the selection. Otherwise LateUpdate waits one second after the path ends, then
 * interacts. While meditate or crouch has weight, LateUpdate also holds position and turns off the
 * collider and point of interest.
 */
using UnityEngine;

namespace Neighbor {
public class CraterDweller : MonoBehaviour {
	public static CraterDweller main;

	[System.NonSerialized]
	public ThingInTheWorld thing;
	protected CharacterManager manager;
	protected CharacterGestures gestures;
	protected Gesture crouch, meditate;

	protected bool waitForCrystal;
	protected float crystalTimeout;
	protected Collider collider_;

	public void Awake() {
		if (main == null)
			main = this;
		thing = GetComponent<ThingInTheWorld>();
		manager = GetComponent<CharacterManager>();
		gestures = GetComponent<CharacterGestures>();
		meditate = gestures.gesturesByName["Meditate"];
		crouch = gestures.gesturesByName["Crouch"];
		collider_ = GetComponent<Collider>();
	}

	public void Start() {
		EventManager.AddEventListener("thing-selected", OnThingSelected);
		EventManager.AddEventListener("thing-reached", OnThingReached);
		EventManager.AddEventListener("hide-title-card", OnTitleHidden);
	}
	
	/// <summary>
	/// Clicking the Dweller selects him and skips the walk, going straight to the reached step.
	/// </summary>
	public void OnCursorUpAsButton() {
		manager.follower.HoldPosition();
		ThingInTheWorld.selected = thing;
		EventManager.TriggerEvent("thing-reached");
	}
	
	public void LateUpdate() {
		// Some gestures need to lock position
		if (ThingInTheWorld.selected == null || ThingInTheWorld.selected.gameObject != gameObject) {
			manager.follower.Continue();
		}
		if (ThingInTheWorld.selected == null && manager.follower.useEndpoint) {
			manager.follower.ClearEndpoint();
		}
		if (meditate.weight > 0 || crouch.weight > 0) {
			collider_.enabled = false;
			manager.poi.disabled = true;
			manager.follower.HoldPosition();
		} else {
			collider_.enabled = true;
			manager.poi.disabled = false;
			manager.follower.Continue();
		}
		
		// Wait for the crystal in place if necessary
		if (waitForCrystal && manager.follower.target.remainingDistance == 0) {
			// crystalTimeout counts up by frame time, so the interaction fires one second after
			// the follower's target reports zero remaining distance, e.g. after 60 frames at 60
			// fps.
			crystalTimeout = Mathf.MoveTowards(crystalTimeout, 1, Time.deltaTime);
			if (crystalTimeout >= 1) {
				crystalTimeout = 0;
				waitForCrystal = false;
				InteractWithThing();
			}
		}
	}
	
	public void OnThingSelected() {
		// Walk to the endpoint
		Transform endpoint = ThingInTheWorld.selected.hotspot.examinePosition;
		if (endpoint != null) {
			manager.follower.SetEndpoint(endpoint.position, endpoint.forward, delegate() {
				EventManager.TriggerEvent("thing-reached");
			});
		} else {
			manager.follower.Reposition();
		}
	}
	
	public void OnThingReached() {
		// Wait for the Crystal if necessary
		if (CraterCrystal.main.atSelectedThing) {
			InteractWithThing();
		} else {
			waitForCrystal = true;
			crystalTimeout = 0;
		}
	}

	public void InteractWithThing() {
		if (ThingInTheWorld.selected != null) {
			ThingInTheWorld.selected.hotspot.DoBlocking();
		}
	}

	public void OnTitleHidden() {
		// Because late updates don't always get called
		manager.agent.ResetPath();
		ThingInTheWorld.selected = null;
	}
}
	
}
