/*
 * Turns cursor input on a surface into marker commands. Pressing lifts the marker; dragging moves
 * it to the cursor point, which is projected onto an optional plane, filtered and mapped through
 * the platform; releasing drops it. Holding the press past cursorTimeout switches the cursor into
 * screen space, which a release or disabling the trigger leaves again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Neighbor {
  public class MarkerTrigger : MonoBehaviour {
    /// <summary>
    /// Shared by all triggers and cleared every FixedUpdate, so a drag acts only if some trigger
    /// reported the cursor over it since that last reset.
    /// </summary>
    public static bool haveCursor;

    public bool silent;
    public Transform plane;
    public Platform platform;

    protected bool cursorActive;
    protected float cursorTimeout;
    protected bool enteredScreenSpace;

    public virtual void OnDisable() {
      // Make sure screen space is exited when leaving trigger
      cursorActive = false;
      cursorTimeout = 0;
      if (enteredScreenSpace) {
        Cursor.main.ExitScreenSpace();
        enteredScreenSpace = false;
      }
    }

    public virtual void OnCursorOver() {
      if (enabled) {
        haveCursor = true;
      }
    }

    public virtual void OnCursorDrag() {
      if (enabled && haveCursor) {
        Vector3 destination = FinalizePoint(Cursor.main.position);
        if (platform != null) {
          Marker.main.Move(platform.PointToNavigationSpace(destination));
        } else {
          Marker.main.Move(destination);
        }

        ThingInTheWorld.selected = null;
      }
    }

    public virtual void OnCursorDown() {
      if (enabled) {
        cursorActive = true;
        // This time needs to be small enough so that the right-click delay is
        // during this timeout
        cursorTimeout = 0.5f;

        Marker.main.Lift();
      }
    }

    public virtual void OnCursorUp() {
      if (enabled) {
        cursorActive = false;

        if (enteredScreenSpace) {
          Cursor.main.ExitScreenSpace();
          enteredScreenSpace = false;
        }

        if (platform != null && Marker.main.characterAgent != null) {
          Marker.main.Drop(silent: true);
          if (!silent) {
            // On a platform the marker is dropped silently, then shown between the character and
            // the agent's destination mapped back into platform space.
            Marker.main.DisplayManual(Marker.main.characterAgent.transform.position, platform.PointToPlatformSpace(Marker.main.characterAgent.current.destination));
          }
        } else {
          Marker.main.Drop(silent);
        }
      }
    }

    public virtual void Update() {
      if (cursorActive && !Cursor.main.screenSpace) {
        // Counts down only while not in screen space; a 0.5 s timeout takes about 30 frames at 60
        // fps.
        cursorTimeout = Mathf.MoveTowards(cursorTimeout, 0f, Time.deltaTime);
        if (cursorTimeout == 0f) {
          Cursor.main.EnterScreenSpace();
          enteredScreenSpace = true;
        }
      }
    }

    public virtual Vector3 FinalizePoint(Vector3 p) {
      Vector3 result;
      if (plane != null) {
        Plane _plane = new Plane(plane.forward, plane.position);
        float d = _plane.GetDistanceToPoint(p);
        // Projects p onto the plane through plane.position with normal plane.forward; a point 2
        // units in front of it moves back 2 units onto the plane.
        result = p - plane.forward * d;
      } else {
        result = p;
      }
      result = FilterPoint(result);
      return result;
    }

    /// <summary>
    /// Hook for subclasses; the base version returns the point unchanged.
    /// </summary>
    public virtual Vector3 FilterPoint(Vector3 p) {
      return p;
    }

    public virtual void FixedUpdate() {
      haveCursor = false;
    }
  }
}
