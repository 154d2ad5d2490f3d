/*
 * Maps points, directions, rotations and whole transforms between a platform's own transform and a
 * separate navigation transform. Each mapping takes local coordinates in one transform and
 * expresses them again through the other. Transfer methods chain this platform's
 * navigation-to-platform step with another platform's platform-to-navigation step. The Collect
 * methods give this platform to ground colliders and marker components among its children.
 */
using UnityEngine;

namespace Neighbor {
	public class Platform : MonoBehaviour {
		public Transform navigation;
		public bool lockUpAxis;

		/// <summary>
		/// A point's local offset from this transform is reapplied under navigation, so a point 1
		/// unit above the platform lands at the same local offset from the navigation transform.
		/// </summary>
		public Vector3 PointToNavigationSpace(Vector3 point) {
			point = transform.InverseTransformPoint(point);
			point = navigation.TransformPoint(point);
			return point;
		}

		public Vector3 PointToPlatformSpace(Vector3 point) {
			point = navigation.InverseTransformPoint(point);
			point = transform.TransformPoint(point);
			return point;
		}

		public Vector3 DirectionToNavigationSpace(Vector3 direction) {
			direction = transform.InverseTransformDirection(direction);
			direction = navigation.TransformDirection(direction);
			return direction;
		}

		public Vector3 DirectionToPlatformSpace(Vector3 direction) {
			direction = navigation.InverseTransformDirection(direction);
			direction = transform.TransformDirection(direction);
			return direction;
		}

		/// <summary>
		/// The rotation is rebuilt from its mapped forward and up axes, because the two transforms
		/// can differ in orientation.
		/// </summary>
		public Quaternion RotationToNavigationSpace(Quaternion q) {
			Vector3 f = DirectionToNavigationSpace(q * Vector3.forward);
			Vector3 u = DirectionToNavigationSpace(q * Vector3.up);
			return Quaternion.LookRotation(f, u);
		}

		public Quaternion RotationToPlatformSpace(Quaternion q) {
			Vector3 f = DirectionToPlatformSpace(q * Vector3.forward);
			Vector3 u = DirectionToPlatformSpace(q * Vector3.up);
			return Quaternion.LookRotation(f, u);
		}

		public void TransformToNavigationSpace(Transform t) {
			Vector3 p = PointToNavigationSpace(t.position);
			Vector3 f = DirectionToNavigationSpace(t.forward);
			Vector3 u = DirectionToNavigationSpace(t.up);
			t.position = p;
			t.rotation = Quaternion.LookRotation(f, u);
		}

		public void TransformToPlatformSpace(Transform t) {
			Vector3 p = PointToPlatformSpace(t.position);
			Vector3 f = DirectionToPlatformSpace(t.forward);
			Vector3 u = DirectionToPlatformSpace(t.up);
			t.position = p;
			t.rotation = Quaternion.LookRotation(f, u);
		}

		/// <summary>
		/// Takes a point in this platform's navigation space and returns it in the other platform's
		/// navigation space.
		/// </summary>
		public Vector3 TransferPoint(Platform other, Vector3 point) {
			point = PointToPlatformSpace(point);
			point = other.PointToNavigationSpace(point);
			return point;
		}

		public Vector3 TransferDirection(Platform other, Vector3 direction) {
			direction = DirectionToPlatformSpace(direction);
			direction = other.DirectionToNavigationSpace(direction);
			return direction;
		}

		public Quaternion TransferRotation(Platform other, Quaternion q) {
			q = RotationToPlatformSpace(q);
			q = other.RotationToNavigationSpace(q);
			return q;
		}

		public void TransferTransform(Platform other, Transform t) {
			Vector3 p = PointToPlatformSpace(t.position);
			Vector3 f = DirectionToPlatformSpace(t.forward);
			Vector3 u = DirectionToPlatformSpace(t.up);
			p = other.PointToNavigationSpace(p);
			f = other.DirectionToNavigationSpace(f);
			u = other.DirectionToNavigationSpace(u);
			t.position = p;
			t.rotation = Quaternion.LookRotation(f, u);
		}

		/// <summary>
		/// Only colliders on PlatformGround.groundLayer are linked, and a PlatformGround is added
		/// where one is missing.
		/// </summary>
		public void CollectGroundColliders() {
      foreach (Collider c in GetComponentsInChildren<Collider>()) {
        if (c.gameObject.layer == PlatformGround.groundLayer) {
          PlatformGround g = c.GetComponent<PlatformGround>();
          if (g == null) {
            g = c.gameObject.AddComponent<PlatformGround>();
          }
          g.platform = this;
        }
      }
    }

		/// <summary>
		/// GetComponentsInChildren is called without includeInactive, so components on inactive
		/// children are skipped.
		/// </summary>
		public void CollectMarkerTriggers() {
			foreach (MarkerTrigger trigger in GetComponentsInChildren<MarkerTrigger>()) {
				trigger.platform = this;
			}
			foreach (MarkerHint hint in GetComponentsInChildren<MarkerHint>()) {
				hint.platform = this;
			}
		}

    /// <summary>
    /// Draws axes for the platform transform and, when it is set, the navigation transform.
    /// </summary>
    public void OnDrawGizmos() {
      GizmoUtils.DrawAxes(transform, 1.0f);
      if (navigation != null) {
        GizmoUtils.DrawAxes(navigation, 1.0f);
      }
    }
	}
}
