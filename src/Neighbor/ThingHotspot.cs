/*
 * Makes a spawned thing clickable and keeps its click area usable at any distance. Awake records
 * the collider's authored size, and every LateUpdate regrows the collider so its on-screen size
 * stays above a minimum plus a margin. A click selects the thing, switches off its nav mesh
 * obstacle so the player can path to it, and shows a marker two frames later. The size properties
 * derive hover height and stopping distance from the recorded size, and DoBlocking queues an
 * examine script for this object.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Neighbor
{
	public class ThingHotspot : MonoBehaviour
	{
		[System.NonSerialized]
		public ThingInTheWorld thing;
		[System.NonSerialized]
		public NavMeshObstacle obstacle;
		[System.NonSerialized]
		public SphereCollider sphereCollider;
		[System.NonSerialized]
		public CapsuleCollider capsuleCollider;
		[System.NonSerialized]
		public BoxCollider boxCollider;
		[System.NonSerialized]
		public float initialRadius;
		[System.NonSerialized]
		public Vector3 initialSize;
		public Transform examinePosition;

		/// <summary>
		/// -1 means unset; any value above -1, including 0, overrides the collider-derived value.
		/// </summary>
		public float customHoverHeight = -1;
		public float customStoppingDistance = -1;
		public TextAsset customExamineBlocking;
		/// <summary>
		/// Current collider size, including the LateUpdate growth; a box reports the mean of its
		/// three sides.
		/// </summary>
		public float radius {
			get {
				if (sphereCollider != null)
					return sphereCollider.radius;
				if (capsuleCollider != null)
					return capsuleCollider.radius;
				if (boxCollider != null)
					return (boxCollider.size.x + boxCollider.size.y + boxCollider.size.z) / 3;

				return 0;
			}
		}
		/// <summary>
		/// Uses the recorded size rather than the inflated one, multiplied by scale; a box recorded
		/// at height 2 with scale 1.5 gives 3.
		/// </summary>
		public float hoverOffset {
			get {
				if (customHoverHeight > -1)
					return customHoverHeight * scale;
				if (sphereCollider != null || capsuleCollider != null) {
					return initialRadius * scale;
				} else if (boxCollider != null) {
					return initialSize.y * scale;
				}

				return 0;
			}
		}
		/// <summary>
		/// Unlike hoverOffset this ignores scale, and with no collider it returns 1.
		/// </summary>
		public float stoppingDistance {
			get {
				if (customStoppingDistance > -1)
					return customStoppingDistance;

				if (sphereCollider != null || capsuleCollider != null) {
					return initialRadius;
				} else if (boxCollider != null) {
					return Mathf.Max (initialSize.x, initialSize.z);
				}
				
				return 1;
			}
		}

		[System.NonSerialized]
		public float scale = 1;

		public void Awake ()
		{
			thing = gameObject.GetComponent<ThingInTheWorld> ();
			obstacle = GetComponent<NavMeshObstacle> ();

			sphereCollider = GetComponent<SphereCollider> ();
			capsuleCollider = GetComponent<CapsuleCollider> ();
			boxCollider = GetComponent<BoxCollider> ();
			// Recorded before any LateUpdate growth, so later size calculations start from the
			// authored size.
			if (sphereCollider != null) {
				initialRadius = sphereCollider.radius;
			} else if (capsuleCollider != null) {
				initialRadius = capsuleCollider.radius;
			} else if (boxCollider != null) {
				initialSize = boxCollider.size;
			}

			if (obstacle != null) {
				if (sphereCollider != null || capsuleCollider != null) {
					obstacle.radius = initialRadius / 2;
				} else if (boxCollider != null) {
					// Example: a box of size (1, 2, 3) has a mean side of 2, which gives an
					// obstacle radius of 1.
					obstacle.radius = (initialSize.x + initialSize.y + initialSize.z) / 3 / 2;
				}
			}
		}

		/// <summary>
		/// Select sets 1; the next LateUpdate moves it to 2, and the one after drops the marker,
		/// fires thing-selected and resets it.
		/// </summary>
		[System.NonSerialized]
		public int selectionPending = 0;

		public void LateUpdate ()
		{
			// keep hotspot at minimum size
			Camera c = NeighborCamera.main;

			if (sphereCollider != null || capsuleCollider != null) {
				Vector3 atLocal = c.WorldToViewportPoint (transform.position);
				// Projects the centre and a point one scaled radius up along the camera's up axis;
				// with z dropped, their distance is the hotspot's radius in viewport units.
				Vector3 radiusLocal = c.WorldToViewportPoint (transform.position + (c.transform.up * initialRadius * scale));
				atLocal.z = 0;
				radiusLocal.z = 0;
				float localDist = Vector3.Distance (atLocal, radiusLocal);

				// Example: an on-screen radius of 0.02 with minHotspotRadius 0.05 and margin 0.1
				// gives (0.1 + 0.05) / 0.02 = 7.5, so the collider grows to 7.5 times its scaled
				// radius and spans 0.15 of the viewport.
				float mult = (AllTheThings.main.hotspotMargin + Mathf.Max(localDist, AllTheThings.main.minHotspotRadius)) / localDist;

				if (sphereCollider != null) {
					sphereCollider.radius = initialRadius * scale * mult;
				} else if (capsuleCollider != null) {
					capsuleCollider.radius = initialRadius * scale * mult;
				}
			} else if (boxCollider != null) {
				Vector3 atLocal = c.WorldToViewportPoint (transform.position);
				// Steps hotspotMargin viewport units up at the object's depth, then measures that
				// step in world units and adds it to every side of the box.
				Vector3 radiusLocal = c.ViewportToWorldPoint (atLocal + (Vector3.up * AllTheThings.main.hotspotMargin));

				float dist = Vector3.Distance (transform.position, radiusLocal);

				boxCollider.size = initialSize + (Vector3.one * scale * dist);
			}


			// The obstacle was switched off on click and comes back once another thing, or none,
			// is selected.
			if (obstacle != null && obstacle.enabled == false && ThingInTheWorld.selected != thing) {
				obstacle.enabled = true;
			}

			// show marker if we're selected for this frame
			if (selectionPending == 1) {
				selectionPending++;
			} else if (selectionPending == 2) {
				Marker.main.Drop (transform.position, false, false);
				EventManager.TriggerEvent ("thing-selected");
				selectionPending = 0;
			}
		}

		public void OnCursorUpAsButton ()
		{
			// Ignored while interaction is off or this component is disabled.
			if (!GameStateManager.main.interact || !enabled)
				return;

			ThingInTheWorld.selected = thing;
			if (obstacle != null)
				obstacle.enabled = false;
			Select ();
		}

		public void Select ()
		{
			// need to set this flag to refresh the selection on the next frame because of the way
			// nav mesh agent destination gets processed first, then the obstacles and
			// the nav mesh agent path must be recalculated
			selectionPending = 1;
		}

		public void OnDrawGizmos ()
		{
			// sphereCollider is assigned only in Awake, so these gizmos appear only in play mode:
			// yellow for the recorded radius, green for the inflated one.
			if (sphereCollider != null) {
				Gizmos.color = Color.yellow;
				Gizmos.DrawWireSphere (transform.position, initialRadius);
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere (transform.position, sphereCollider.radius);
			}
		}

		public void DoBlocking ()
		{
			// don't allow while cursor is disabled
			if (!GameStateManager.main.interact)
				return;

			Dictionary<string,string> parvars = new Dictionary<string, string> ();
			// SUBJECT is this object's hierarchy path, which the blocking script's macros use to
			// address it.
			parvars.Add ("SUBJECT", TransformUtils.GetPath(this.gameObject.transform));

			// A per-object script overrides the shared examine script from AllTheThings.
			string blockingText = customExamineBlocking != null ? customExamineBlocking.text : AllTheThings.main.examineThingBlockingScript.text;

			blockingText = BlockingManager.ApplyMacros (blockingText, parvars);
			BlockingManager.main.QueueScript (blockingText);
		}
	}
}
