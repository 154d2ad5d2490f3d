/*
 * Keeps one scene marker that steers the navigation agent currently controlled through
 * characterAgent. Input code calls Lift, then Move with cursor positions, then Drop, and each Move
 * snaps the point onto the navmesh and sets it as the agent's destination. A lock counter blocks
 * the non-forced calls and decides whether the navigation areas in mask are walkable for the
 * agent. LateUpdate re-resolves the agent every frame, refetches its manager, platform and slope
 * components, and keeps the mask area open while the agent still stands on it after an unlock.
 * State changes are announced through EventManager events.
 */
using System;
using UnityEngine;

namespace Neighbor {
  public class Marker : MonoBehaviour {
    /// <summary>
    /// Set by the first Marker to run Awake and cleared only when that same instance is destroyed;
    /// the other scripts reach the marker through it.
    /// </summary>
    public static Marker main;

    public CharacterAgent characterAgent;
    /// <summary>
    /// Reassigned by UpdateFollower whenever the character agent's current agent changes, so
    /// references to it can go stale between frames.
    /// </summary>
    public NavMeshAgent follower;
    /// <summary>
    /// Drops and manual displays whose target lies closer than this to the agent are not shown.
    /// </summary>
    public float displayMinimumDistance = 3.0f;
    public float moveMinimumDistance = 0.5f;

    [NonSerialized][HideInInspector]
    public int mask = 128;
    [NonSerialized][HideInInspector]
    public int cursorMask = (1<<LayerNames.Thing);

    [NonSerialized][HideInInspector]
    public Vector3 target;
    [NonSerialized][HideInInspector]
    public Func<Vector3, Vector3> OnTargetSet;

    [NonSerialized][HideInInspector]
    public CharacterManager manager;
    [NonSerialized][HideInInspector]
    public CharacterPlatformMovement platform;
    [NonSerialized][HideInInspector]
    public CharacterSlopeMovement slope;

    [NonSerialized][HideInInspector]
    public float liftTime;
    [NonSerialized][HideInInspector]
    public float dropTime;

    /// <summary>
    /// Count of outstanding Lock calls; non-forced Lift, Move and Drop do nothing while it is above
    /// zero.
    /// </summary>
    protected int lockCount = 0;
    protected NavMeshAgent lastFollower = null;
    protected CharacterAgent lastCharacterAgent = null;
    /// <summary>
    /// Highest agent speed read since the follower last changed; UpdateFollower resets it to zero.
    /// </summary>
    protected float lastMaxSpeed = 0f;

    protected Vector3 stopDirection;
    /// <summary>
    /// Set when the agent still stands on a mask area right after unlocking, so UpdateWalkableMask
    /// keeps that area walkable until the agent leaves it.
    /// </summary>
    protected bool bypassMask = false;

    public bool unlocked {
      get {
        return lockCount == 0;
      }
    }

    public bool locked {
      get {
        return lockCount > 0;
      }
    }

    /// <summary>
    /// A platform movement component's clamped speed takes priority. Without one, the result never
    /// drops below an earlier reading: speeds 3 and then 2 both report 3.
    /// </summary>
    public float followerMaxSpeed {
      get {
        if (platform != null) {
          return platform.clampedSpeed;
        } else {
          return lastMaxSpeed = Mathf.Max(lastMaxSpeed, follower.speed);
        }
      }
    }

    public Vector3 followerPosition {
      get {
        return follower.transform.position;
      }
    }

    /// <summary>
    /// On a slope the surface basis replaces the agent's transform axes, and followerUp and
    /// followerRight follow the same rule.
    /// </summary>
    public Vector3 followerForward {
      get {
        if (slope != null && slope.onSlope) {
          return slope.surfaceForward;
        } else {
          return follower.transform.forward;
        }
      }
    }

    public Vector3 followerUp {
      get {
        if (slope != null && slope.onSlope) {
          return slope.surfaceUp;
        } else {
          return follower.transform.up;
        }
      }
    }

    public Vector3 followerRight {
      get {
        if (slope != null && slope.onSlope) {
          return slope.surfaceRight;
        } else {
          return follower.transform.right;
        }
      }
    }

    public void Awake() {
      if (!main) {
        main = this;
      }
    }

    public void Start() {
      UpdateFollower();
    }

    public void OnDestroy() {
      if (main == this) {
        main = null;
      }
    }

    /// <summary>
    /// Calls nest. Each Lock needs a matching Unlock, or a single forced Unlock, before the marker
    /// is free again.
    /// </summary>
    public void Lock() {
      lockCount++;

      if (follower != null) {
        follower.areaMask |= mask;
      }
    }

    /// <summary>
    /// The count is clamped at zero, so extra calls cannot push it negative. On reaching zero, mask
    /// is removed from the agent. If the agent stands within 0.1 of such an area, bypassMask is set
    /// so UpdateWalkableMask can add the area back until the agent walks off. The manager's hold is
    /// also released.
    /// </summary>
    public void Unlock(bool force = false) {
      if (force) {
        lockCount = 0;
      } else {
        lockCount--;
      }

      if (lockCount < 0) {
        lockCount = 0;
      }

      if (lockCount == 0 && follower != null) {
        follower.areaMask &= ~mask;
        NavMeshHit hit;
        if (NavMesh.SamplePosition(follower.transform.position, out hit, 0.1f, mask)) {
          bypassMask = true;
        }
        
        if (manager != null) {
          manager.holdPosition = false;
        }
      }
    }

    /// <summary>
    /// First step of a drag. It clears the marker, disables its collider so cursor rays pass
    /// through it, and flips the cursor layer bits with XOR. Drop sets those bits again.
    /// </summary>
    public void Lift(bool force = false) {
      if (force || lockCount == 0) {
        Clear();
        GetComponent<Collider>().enabled = false;
        liftTime = Time.time;
        stopDirection = Vector3.zero;

        Cursor.main.mask ^= cursorMask;
        EventManager.TriggerEvent("marker-lifted");
      }
    }

    /// <summary>
    /// Snaps position to the nearest navmesh point within 10 units, leaving it unchanged if none is
    /// found, and searches the agent's areaMask minus mask while unlocked. The target is always
    /// stored, but it becomes the agent's destination only while the agent is enabled; the
    /// manager's own move is cleared first.
    /// </summary>
    public void Move(Vector3 position, bool force = false, bool noMinimum = false) {
      noMinimum = true;

      int _mask = follower.areaMask;
      if (lockCount == 0) {
        _mask &= ~mask;
      }

      if (force || lockCount == 0) {
        {
          NavMeshHit hit;
          if (NavMesh.SamplePosition(position, out hit, 10, _mask))
          {
            position = hit.position;
          }
        }

        bool valid ;
        if (force) {
          valid = true;
        }
        else if (!noMinimum) {
          valid = Vector3.Distance(position, follower.transform.position) > moveMinimumDistance;
        }
        else {
          valid = true;
        }
        
        if (valid) {
          if (OnTargetSet != null) {
            target = OnTargetSet(position);
          } else {
            target = position;
          }
          
          if (follower.enabled) {
            if (manager != null) {
              manager.ClearMove(force: false);
            }

            follower.SetDestination(target);
            Debug.DrawRay(follower.destination, Vector3.up, Color.blue);
          }
        }
      }
    }

    /// <summary>
    /// The cursor layer bits are restored before the lock check, so they come back even when a
    /// locked drop does nothing else. The marker faces back toward the agent, flattened against
    /// followerUp, and is placed on the destination. Display is skipped when silent, when the
    /// marker was already within 0.1 of the destination, or when the destination is within
    /// displayMinimumDistance of the agent: with 3.0, a drop 2 units away is not shown.
    /// </summary>
    public void Drop(bool silent = false, bool force = false) {
      int _mask = follower.areaMask;
      if (lockCount == 0) {
        _mask &= ~mask;
      }

      Cursor.main.mask |= cursorMask;

      if (force || lockCount == 0) {
        GetComponent<Collider>().enabled = true;

        bool zeroVelocity = Vector3.Distance(transform.position, follower.destination) < 0.1f;
        if (!zeroVelocity) {
          Vector3 direction = -(follower.destination - follower.transform.position).normalized;
          direction = GeometryUtils.Orthogonal(direction, followerUp);
          if (direction.sqrMagnitude > 0f) {
            transform.forward = direction;
          }
        }

        transform.position = follower.destination;

        if (!silent && !zeroVelocity && Vector3.Distance(follower.destination, follower.transform.position) > displayMinimumDistance) {
          Display();
        }

        dropTime = Time.time;
        stopDirection = Vector3.zero;

        EventManager.TriggerEvent("marker-dropped");
      }
    }

    /// <summary>
    /// Runs Lift, Move and Drop in one call; force reaches all three steps, so the call also works
    /// while locked.
    /// </summary>
    public void Drop(Vector3 position, bool silent = false, bool force = false) {
      Lift(force);
      Move(position, force);
      Drop(silent, force);
    }

    /// <summary>
    /// The agent is enabled only long enough for SetDestination. It is then disabled while its
    /// transform is set directly to that destination, and enabled again before the marker is
    /// cleared.
    /// </summary>
    public void Warp(Vector3 position) {
      if (OnTargetSet != null) {
        target = OnTargetSet(position);
      } else {
        target = position;
      }
      follower.enabled = true;
      follower.SetDestination(target);
      follower.enabled = false;
      follower.transform.position = follower.destination;

      transform.position = follower.transform.position;
      follower.enabled = true;
      Clear();
    }

    /// <summary>
    /// Rotation is applied after Warp because Warp moves the agent but does not turn it.
    /// </summary>
    public void Warp(Transform t) {
      Warp(t.position);
      follower.transform.rotation = t.rotation;
    }

    /// <summary>
    /// Puts the marker and the target on the agent without touching the agent's destination.
    /// </summary>
    public void MoveToFollower() {
      Vector3 p = follower.transform.position;
      transform.position = target = p;
    }

    public void Clear() {
      Cursor.main.mask |= cursorMask;
      EventManager.TriggerEvent("clear-marker");
    }

    public void Display() {
      EventManager.TriggerEvent("display-marker");
    }

    public void DisplayManual(Vector3 sourcePosition, Vector3 targetPosition) {
      Vector3 direction = -(targetPosition - sourcePosition).normalized;
      direction.y = 0;
      direction.Normalize();
      if (direction.sqrMagnitude > 0f && Vector3.Distance(sourcePosition, targetPosition) > displayMinimumDistance) {
        transform.forward = direction;
        transform.position = targetPosition;
        Display();
      }
    }

    /// <summary>
    /// An immediate stop halts the agent, switches it off and on, and leaves the marker at the
    /// agent's destination. A soft stop does a forced, silent move-and-drop ahead along the given
    /// direction, a quarter of the current speed away: speed 4 puts the target 1 unit ahead.
    /// </summary>
    public void Stop(bool immediately = true, Vector3 direction = default(Vector3)) {
      Clear();
      if (follower != null && follower.enabled) {
        if (immediately) {
          follower.Stop();
          follower.enabled = false;
          follower.enabled = true;
          transform.forward = follower.transform.forward;
          transform.position = follower.destination;
          GetComponent<Collider>().enabled = true;
          dropTime = Time.time;
          stopDirection = Vector3.zero;
        } else {
          if (direction.sqrMagnitude == 0f) {
            direction = followerForward;
          }
          stopDirection = direction;
          Move(follower.transform.position + direction * follower.velocity.magnitude / 4f, true, true);
          Drop(true, true);
        }
      }
    }

    public void Stop(Vector3 direction) {
      Stop(immediately: false, direction: direction);
    }

    /// <summary>
    /// Re-resolves the agent first, so the walkable-mask check works on the current one.
    /// </summary>
    public void LateUpdate() {
      UpdateFollower();
      UpdateWalkableMask();
    }

    /// <summary>
    /// When the agent changes, the new agent gets mask added or removed to match the lock state and
    /// the previous agent gets mask added back. Helper components are refetched from the character
    /// agent, or from the agent itself when there is no character agent. The speed memory and
    /// bypassMask are reset.
    /// </summary>
    public void UpdateFollower() {
      // Currently controlled character may change at any time
      // deal with it by monitoring character agent
      if (characterAgent != lastCharacterAgent) {
        follower = characterAgent.current;
      }
      if (characterAgent != null && characterAgent.current != follower) {
        follower = lastFollower = characterAgent.current;
      }
      // Reinitialize when follower changes
      if (follower != lastFollower) {
        if (platform != null) {
          platform.gamepadMobilityFactor = 1.0f;
        }
        
        if (lockCount == 0) {
          follower.areaMask &= ~mask;
        } else {
          follower.areaMask |= mask;
        }
        if (lastFollower != null) {
          lastFollower.areaMask |= mask;
        }

        if (characterAgent != null) {
          manager = characterAgent.GetComponent<CharacterManager>();
          platform = characterAgent.GetComponent<CharacterPlatformMovement>();
          slope = characterAgent.GetComponent<CharacterSlopeMovement>();
        }else {
          manager = follower.GetComponent<CharacterManager>();
          platform = follower.GetComponent<CharacterPlatformMovement>();
          slope = follower.GetComponent<CharacterSlopeMovement>();
        }

        lastMaxSpeed = 0f;
        bypassMask = false;

        if (manager != null && unlocked) {
          manager.ClearMove(force: false);
        }
      }
      lastFollower = follower;
    }

    /// <summary>
    /// While bypassMask is set and the marker is unlocked, a 0.1 sample each frame keeps mask
    /// walkable as long as the agent stands on it. Once the agent steps off, the flag clears and
    /// the area is removed again.
    /// </summary>
    public void UpdateWalkableMask() {
      if (bypassMask && follower != null) {
        if (lockCount == 0) {
          NavMeshHit hit;
          if (NavMesh.SamplePosition(follower.transform.position, out hit, 0.1f, mask)) {
            follower.areaMask |= mask;
          } else {
            bypassMask = false;
            follower.areaMask &= ~mask;
          }
        }
      }
    }
  }
}
