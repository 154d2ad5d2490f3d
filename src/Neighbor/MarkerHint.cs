/*
 * Lets a clicked object send the marker's agent toward a hint point, mapped into navigation space
 * when a platform is set, and optionally turn the agent to the hint's forward on arrival. A click
 * arms the turn. Update carries it out once the remaining distance falls under 0.01. The
 * marker-lifted event cancels a pending turn, and the turn's completion callback ends an applied
 * one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Neighbor {
	public class MarkerHint : MonoBehaviour {
		public Transform hint;
		public float minDistance;
		public float maxDistance;
		public bool silent;
		public bool turnFollower;
		public Platform platform;

		protected bool markForTurn;
		protected bool appliedTurn;

		public void OnCursorUpAsButton() {
			if (Marker.main && !appliedTurn) {
				Vector3 destination = hint? hint.position : transform.position;
				Vector3 direction;

				if (platform != null) {
					destination = platform.PointToNavigationSpace(destination);
				}

				direction = Marker.main.follower.transform.position - destination;
				float magnitude = direction.magnitude;
				// A drop happens only when the agent is outside the range minDistance to
				// maxDistance. The destination is then pulled minDistance toward the agent: a hint
				// 10 away with minDistance 1 gives a point 9 away.
				if (magnitude < minDistance || magnitude > maxDistance) {
					destination += direction.normalized * minDistance;
					Marker.main.Drop(destination, silent);
				}

				if (turnFollower) {
					markForTurn = true;
					EventManager.AddEventListener("marker-lifted", OnMarkerLifted, ifAdded: true);
				}
			}
		}

		public void Update() {
			if (turnFollower && markForTurn && Marker.main.follower.remainingDistance < 0.01f && Marker.main.manager != null) {
				Vector3 position = hint? hint.position : transform.position;
				Vector3 direction = hint? hint.forward : transform.forward;
				if (platform != null) {
					position = platform.PointToNavigationSpace(position);
					direction = platform.DirectionToNavigationSpace(direction);
				}
				// Aims at a point one unit along the hint's forward from its position.
				Marker.main.manager.TurnTo(position + direction, OnCompletedTurn);

				markForTurn = false;
				appliedTurn = true;
			}
		}

		public void OnMarkerLifted() {
			markForTurn = false;
			if (appliedTurn && Marker.main.manager) {
				Marker.main.manager.ClearMove(force: false);
			}
			appliedTurn = false;
		}

		public void OnCompletedTurn() {
			if (appliedTurn && Marker.main.manager) {
				Marker.main.manager.ClearMove(force: false);
			}
			appliedTurn = false;
		}
	}
}
