/*
 * Steers a character through its NavMeshAgent with a per-frame state machine. It walks to the
 * target, slides exactly onto it, eases to the final heading, holds there, then fires a one-shot
 * callback. A separate align path tweens the transform while navigation is off. Each target is
 * mapped into the navigation space of the platform under it and snapped onto the navmesh first. A
 * stack of CharacterManagerState snapshots records the mobility, auto-rotate, look and follow
 * settings of the companion components. LookAt, Follow and SetMobility write their previous values
 * into the top snapshot, and the Clear methods and PopState restore from it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Neighbor
{
	/// <summary>
	/// One snapshot of companion-component settings. Only the top snapshot on the stack is read or
	/// written, except when PopState restores a popped one.
	/// </summary>
	public class CharacterManagerState
	{
		public float		platformMobility;
		public bool			platformAutoRotate;

		public bool			poiManual;
		public bool			poiUseEulers;
		public Vector3		poiEulers;
		public Transform	poiTransform;

		public NavMeshAgent	followerTarget;
	}

	[RequireComponent(typeof(CharacterAgent))]
	public class CharacterManager : MonoBehaviour
	{		
		/// <summary>
		/// Arrival tolerance in units. Under this distance and minAngle degrees of heading, a move
		/// is treated as already done.
		/// </summary>
		public float		minDistance = 0.5F;
		public float		minAngle = 5F;

		public float		linearSpeed = 1F;
		public float		angularSpeed = 1F;

		public Transform	focus;

		protected Vector3		startPosition, endPosition;
		protected Quaternion	startRotation, endRotation;
		/// <summary>
		/// rotationTime runs from 0 to 1 during the final turn. rotationDuration is that turn's
		/// length in seconds at angularSpeed 1.
		/// </summary>
		protected float			rotationDuration;
		protected float			rotationAngle;
		protected float			rotationTime;
		
		/// <summary>
		/// True after a move finishes. Update then pulls the character back whenever it drifts past
		/// minDistance from targetPosition.
		/// </summary>
		protected bool			stayAtTarget;

		protected float			alignTime;
		protected float			alignDuration;

		protected bool			unalign;

		[System.NonSerialized, HideInInspector]
		public CharacterPlatformMovement		platform;
		[System.NonSerialized, HideInInspector]
		public CharacterSlopeMovement			slope;
		[System.NonSerialized, HideInInspector]
		public CharacterPointOfInterest			poi;
		[System.NonSerialized, HideInInspector]
		public CharacterFollower				follower;
		[System.NonSerialized, HideInInspector]
		public CharacterAgent					characterAgent;

		[System.NonSerialized, HideInInspector]
		public Transform						target;
		[System.NonSerialized, HideInInspector]
		public Vector3							targetPosition;
		[System.NonSerialized, HideInInspector]
		public Vector3 							targetForward;

		[System.NonSerialized, HideInInspector]
		public System.Action					targetAction;
		[System.NonSerialized, HideInInspector]
		public System.Action					alignAction;

		[System.NonSerialized, HideInInspector]
		public bool								isMoving;
		[System.NonSerialized, HideInInspector]
		public bool								isAligning;
		[System.NonSerialized, HideInInspector]
		public bool								movingToDestination;
		[System.NonSerialized, HideInInspector]
		public bool								applyingFinalPosition;
		[System.NonSerialized, HideInInspector]
		public bool								applyingFinalRotation;

		[System.NonSerialized, HideInInspector]
		public Stack<CharacterManagerState>		stateStack;

		/// <summary>
		/// Resolved through characterAgent.current on every access, so whichever agent is current
		/// at the time is the one steered.
		/// </summary>
		public NavMeshAgent agent
		{
			get { return characterAgent.current; }
		}

		public Transform agentTransform
		{
			get { return characterAgent.current.transform; }
		}

		public bool holdPosition 
		{
			get { return stayAtTarget; }
			// Switching hold off while it is on clears the move. ClearMove forces the reset
			// because stayAtTarget is still true at that point.
			set { if (stayAtTarget && !value) ClearMove(); stayAtTarget = value; }
		}

		public void Awake()
		{
			stateStack = new Stack<CharacterManagerState>();

			characterAgent = CharacterAgent.GetOrCreate(gameObject);
			platform = GetComponent<CharacterPlatformMovement>();
			slope = GetComponent<CharacterSlopeMovement>();
			poi = GetComponent<CharacterPointOfInterest>();
			follower = GetComponent<CharacterFollower>();

			// Runs after the components are fetched so the bottom snapshot holds their starting
			// values. PopState never removes this snapshot.
			PushState();
		}

		public void Start()
		{
			if (agent.enabled)
			{
				// Targets the spot the character already occupies, so targetPosition and
				// targetForward start valid. If the auto-rotated heading differs by more than
				// minAngle, a turn begins.
				MoveTo(agentTransform);
			}
		}

		public void Update()
		{			
			// Starts at infinity so the arrival test below can only pass on a distance measured
			// this frame.
			float 	distance = Mathf.Infinity;
			
			// ignore idle behaviour when platform is moving as part of an animation
			if (platform != null)
			{
				platform.idleFactor = 1.0F;
			}

			// ignore animation behaviour when navmeshagent is disabled
			if (!agent.enabled)
			{
				Reset();
			}

			if (stayAtTarget)
			{
				distance = Vector3.Distance(agentTransform.position, targetPosition);

				if (distance > minDistance)
				{
					isMoving = true;
					movingToDestination = true;
				}
			}

			if (isMoving)
			{
				// do not automatically turn to face controls while character is in a moving state
				platform.autoRotate = false;
			}

			// if moving to a target location, continue until the destination is reached
			if (movingToDestination)
			{
				distance = Vector3.Distance(agentTransform.position, targetPosition);
				agent.SetDestination(targetPosition);
			}

			// destination has been reached
			if (movingToDestination && distance < minDistance)
			{
				// stop moving to that location; set it to false immediately because
				// SetDestination will immediately override currentness in case of path different than
				// a straight line
				movingToDestination = false;
				agent.ResetPath();
				applyingFinalPosition = true;
			}
			else if (applyingFinalPosition)
			{
				// MoveTowards is critical here so the position is gauranteed to reach the exact target position
				agentTransform.position = Vector3.MoveTowards(agentTransform.position, targetPosition, Time.deltaTime * linearSpeed);

				distance = Vector3.Distance(agentTransform.position, targetPosition);
				if (distance == 0)
				{
					applyingFinalPosition = false;

					applyingFinalRotation = true;
					startRotation = Quaternion.LookRotation(agentTransform.forward);
					endRotation = Quaternion.LookRotation(targetForward);
					rotationAngle = Quaternion.Angle(startRotation, endRotation);
					// Seconds per half turn, e.g. a 90 degree turn takes 0.5 s at angularSpeed 1.
					// A 0 degree turn makes the step below infinite, so it finishes in one frame.
					rotationDuration = Vector3.Angle(agentTransform.forward, targetForward) / 180F;
					rotationTime = 0;
				}
			}

			// figure out final rotation after reaching desired location
			else if (applyingFinalRotation)
			{
				CharacterManagerState	state = stateStack.Peek();

				// MoveTowards is critical here so the rotation is gauranteed to reach the exact target rotation
				rotationTime = Mathf.MoveTowards(rotationTime, 1, Time.deltaTime / rotationDuration * angularSpeed);

				agentTransform.forward = Quaternion.Lerp(startRotation, endRotation, Lerp.EaseInOut(0, 1, rotationTime, 0, 1)) * Vector3.forward;

				// check if currently turning or stopped
				if (rotationAngle > 30)
				
					platform.idleFactor = Mathf.Cos((rotationTime * Mathf.PI) + (Mathf.PI / 2)) * 0.5F + 1;

				if (rotationTime == 1)
				{
					applyingFinalRotation = false;
					platform.idleFactor = 1.0F;

					// restore platform to manual rotation mode
					platform.autoRotate = state.platformAutoRotate;
					
					// ensure navmeshagent has correct destination set
					agent.SetDestination(targetPosition);
					
					// mark character as no longer moving
					isMoving = false;
					
					// mark character as stopped at destination
					stayAtTarget = true;

					// callback
					Dispatch();
				}
			}

			// align to attached rigidbody
			else if (isAligning)
			{
				alignTime = Mathf.MoveTowards(alignTime, 1, Time.deltaTime / alignDuration);

				float t = Lerp.EaseInOut(0, 1, alignTime, 0, 1);
				agentTransform.position = Vector3.Lerp(startPosition, endPosition, t);
				agentTransform.rotation = Quaternion.Lerp(startRotation, endRotation, t);

				if (alignTime == 1)
				{
					if (unalign)
					{
						EnableNavigation();
						unalign = false;
					}

					isAligning = false;

					// The action is cleared only if the callback did not assign a new one, so a
					// callback that chains another AlignTo keeps its action.
					Action a = alignAction;
					if (alignAction != null) alignAction();
					if (a == alignAction) alignAction = null;
				}
			}

			// debug target
			if (isMoving)
			{
				Debug.DrawRay(targetPosition, Vector3.up, Color.green);
				Debug.DrawRay(targetPosition, targetForward, Color.blue);
				Debug.DrawRay(targetPosition, -Vector3.Cross(targetForward, Vector3.up), Color.red);
			}
		}

		// return the platform this characters feet are currently standing on
		public Platform FindPlatform(Vector3 p)
		{
			RaycastHit	hit;

			// Casts down from one unit above p. Only colliders with a PlatformGround component
			// count as a platform.
			if (Physics.Raycast(p + Vector3.up, -Vector3.up, out hit, Mathf.Infinity, 8192))
			{
				PlatformGround	g;
				
				g = hit.collider.GetComponent<PlatformGround>();
				if (g != null) return g.platform;
			}
			
			return null;
		}

		// return the closest pointOnNavMesh
		public Vector3 PointToNavMesh(Vector3 p, float maxDistance = 10)
		{
			NavMeshHit	hit;

			// Searches within maxDistance. If no navmesh point is found, p is returned unchanged.
			if (NavMesh.SamplePosition(p, out hit, maxDistance, agent.areaMask | 128))
			
				return hit.position;

			return p;
		}

		// return the position and rotation in navigation space
		public Vector3 PointToNavigationSpace(Vector3 p)
		{
			Platform	platform;

			// Unity objects convert to bool, so a null platform skips the conversion.
			if (platform = FindPlatform(p))
			{
				p = platform.PointToNavigationSpace(p);
			}
			
			return p;
		}

		// general control function
		//	transform version maintains a reference to an attached transform
		public void MoveTo(Transform t, Action a = null)
		{
			target = t;

			_MoveTo(t.position, t.forward, a);
		}
		
		public void MoveTo(Vector3 pos, Vector3 dir, Action a = null)
		{
			_MoveTo(pos, dir, a);
		}

		public void MoveToNearest(Transform[] ts, Action a = null)
		{		
			float 		closest, distance;
			Transform	target;

			// An empty array starts no move and runs no callback.
			if (ts.Length == 0) return;

			target = ts[0];
			closest = Vector3.Distance(transform.position, ts[0].position);
			
			// Distances are taken from this transform, not agentTransform. On a tie the earlier
			// entry wins.
			foreach (Transform t in ts)
			{
				distance = Vector3.Distance(transform.position, t.position);
				if (distance < closest)
				{
					target = t;
					closest = distance;
				}
			}
			
			MoveTo(target, a);
		}

		public void TurnTo(Vector3 pos, Action a = null)
		{
			Vector3		dir;

			dir = pos - transform.position;
			// Flattened so the turn affects heading only.
			dir.y = 0;
			dir.Normalize();

			if (platform.platform)

				dir = platform.platform.DirectionToNavigationSpace(dir);
			
			// Reuses the current position, so the move reaches arrival at once and goes straight
			// to the final-rotation stage, provided the angle exceeds minAngle.
			_MoveTo(agentTransform.position, dir, a);
		}

		protected void _MoveTo(Vector3 pos, Vector3 dir, Action a = null)
		{			
			float 		distance;
			float		angle;
			Platform	platform;
			
			if (platform = FindPlatform(pos))
			{
				pos = platform.PointToNavigationSpace(pos);
				dir = platform.DirectionToNavigationSpace(dir);
			}

			// Replaces any pending callback without calling it.
			targetAction = a;
			targetPosition = PointToNavMesh(pos);
			// The heading is passed through the platform's auto-rotate rule before it is compared
			// and stored.
			targetForward = this.platform.AutoRotateDirection(dir);

			distance = Vector3.Distance(agentTransform.position, targetPosition);
			angle = Vector3.Angle(agentTransform.forward, targetForward);

			// Either a distance or a heading difference starts a move. Otherwise the callback runs
			// immediately, inside this call.
			if (distance > minDistance || angle > minAngle)
			{
				movingToDestination = true;
				agent.SetDestination(targetPosition);
				
				this.platform.autoRotate = false;
				
				isMoving = true;
			}
			else
			{
				Dispatch();
			}
		}

		public void SnapTo(Transform t, bool autorotate = true)
		{
			target = t;

			_SnapTo(t.position, t.forward, autorotate);
		}
		
		public void SnapTo(Vector3 pos, Vector3 dir, bool autorotate = true)
		{
			_SnapTo(pos, dir, autorotate);
		}

		/// <summary>
		/// Teleports without walking. The pending callback is dropped and the movement flags are
		/// left as they are.
		/// </summary>
		protected void _SnapTo(Vector3 pos, Vector3 dir, bool autorotate = true)
		{
			Platform	platform;

			if (platform = FindPlatform(pos))
			{
				pos = platform.PointToNavigationSpace(pos);
				dir = platform.DirectionToNavigationSpace(dir);
			}

			targetPosition = PointToNavMesh(pos, 10);
			targetAction = null;
			
			if (autorotate)
			{
				targetForward = this.platform.AutoRotateDirection(dir);
			}
			else
			{
				targetForward = dir;
			}

			// kill any momentum
			agent.enabled = false;

			// get agent by transform to respect attachments, agent.transform will just return the NavMeshAgent transform
			agentTransform.position = targetPosition;
			agentTransform.forward = targetForward;

			agent.enabled = true;
		}

		public void LookAt(Transform t)
		{
			if (poi != null)
			{
				CharacterManagerState	state;

				// save state
				state = stateStack.Peek();
				state.poiManual = poi.manual;
				state.poiTransform = poi.poi;
				state.poiUseEulers = poi.useEulers;
				state.poiEulers = poi.eulers;

				poi.manual = true;
				poi.useEulers = false;
				poi.eulers = Vector3.zero;
				poi.poi = t;
			}
		}

		public void LookAt(Vector3 eulers)
		{
			if (poi != null)
			{
				CharacterManagerState	state;

				// save state
				state = stateStack.Peek();
				state.poiManual = poi.manual;
				state.poiTransform = poi.poi;
				state.poiUseEulers = poi.useEulers;
				state.poiEulers = poi.eulers;

				// assign new
				poi.manual = true;
				poi.useEulers = true;
				poi.eulers = eulers;
				poi.poi = null;
			}
		}

		public void Follow(CharacterManager c)
		{
			if (follower != null)
			{
				CharacterManagerState	state;

				// save state
				state = stateStack.Peek();
				// Records the previous follow target in the top snapshot.
				state.followerTarget = follower.target;

				// assign new
				follower.target = c.agent;
			}
		}

		public void SetMobility(float m)
		{
			if (platform != null)
			{
				CharacterManagerState	state;

				// save state
				state = stateStack.Peek();
				state.platformMobility = platform.mobility;

				// assign new
				platform.mobility = m;
			}
		}

		public void ClearMove(bool force = false)
		{
			CharacterManagerState	state;

			// always reset holdpositon
			if (stayAtTarget) force = true;

			// if we're not moving, but car is on animation, then force a reset
			if (!isMoving && !force) return;

			state = stateStack.Peek();
				
			isMoving = false;
			movingToDestination = false;
			applyingFinalPosition = false;
			applyingFinalRotation = false;
			stayAtTarget = false;
			platform.idleFactor = 1.0F;
			// Returns auto-rotate to the mode stored in the top snapshot, which was switched off
			// for the move.
			platform.autoRotate = state.platformAutoRotate;

			if (agent.enabled)
			{
				agent.ResetPath();
			}
		}

		public void ClearLook()
		{
			CharacterManagerState	state;

			// could have been destroyed at this point
			if (poi == null) return;

			state = stateStack.Peek();

			// Restores only the manual flag from the snapshot. The look target is cleared rather
			// than restored.
			poi.manual = state.poiManual;

			poi.poi = null;
		}

		public void ClearFollow()
		{
			// could have been destroyed at this point
			if (follower == null) return;

			follower.target = null;
		}

		public void ClearMobility()
		{
			CharacterManagerState	state;

			// could have been destroyed at this point
			if (platform == null) return;

			state = stateStack.Peek();

			platform.mobility = state.platformMobility;
		}

		/// <summary>
		/// Stops movement and alignment. Look and mobility go back to the top snapshot, and
		/// following stops.
		/// </summary>
		public void Clear()
		{			
			ClearMove();
			ClearLook();
			ClearFollow();
			ClearMobility();
			ClearAlign();
		}

		public void ClearAlign()
		{
			if (isAligning) 
			{
				isAligning = false;
			}
		}

		/// <summary>
		/// Makes the current pose the target. Update calls this every frame while the agent is
		/// disabled.
		/// </summary>
		public void Reset()
		{
			target = null;
			targetPosition = agentTransform.position;
			targetForward = agentTransform.forward;
			targetAction = null;
		
			isMoving = false;
			movingToDestination = false;
			applyingFinalPosition = false;
			applyingFinalRotation = false;
			
			if (agent.enabled)
			{
				agent.ResetPath();
			}
		}

		public void AutoRotate()
		{
			CharacterManagerState	state;

			platform.autoRotate = true;

			state = stateStack.Peek();
			// Also stored in the top snapshot, so arrival and ClearMove return to this mode.
			state.platformAutoRotate = platform.autoRotate;
		}

		public void FreeRotate()
		{
			CharacterManagerState	state;

			platform.autoRotate = false;
			
			state = stateStack.Peek();
			state.platformAutoRotate = platform.autoRotate;
		}

		public void PushState()
		{
			CharacterManagerState	state = new CharacterManagerState();

			if (platform != null)
			{
				state.platformMobility = platform.mobility;
				state.platformAutoRotate = platform.autoRotate;
			}

			if (poi != null)
			{
				state.poiManual = poi.manual;
				state.poiTransform = poi.poi;
				state.poiUseEulers = poi.useEulers;
				state.poiEulers = poi.eulers;
			}

			if (follower != null)
			{
				state.followerTarget = follower.target;
			}

			stateStack.Push(state);
		}

		public void PopState()
		{
			// Requires at least two entries, leaving the base snapshot from Awake in place.
			if (stateStack.Count > 1)
			{
				CharacterManagerState	state = stateStack.Pop();

				if (platform != null)
				{
					platform.mobility = state.platformMobility;
					platform.autoRotate = state.platformAutoRotate;
				}

				if (poi != null)
				{
					poi.manual = state.poiManual;
					poi.poi = state.poiTransform;
					poi.useEulers = state.poiUseEulers;
					poi.eulers = state.poiEulers;
				}

				if (follower != null)
				{
					follower.target = state.followerTarget;
				}
			}
		}

		public void EnableNavigation()
		{
			agent.enabled = true;
		}

		public void DisableNavigation()
		{
			agent.enabled = false;

			// if settling onto a slope, make sure the car agent ends up at the right rotation
			if (slope != null && slope.onSlope)
			{
				// Copies the slope rotation onto the agent while navigation is off.
				agentTransform.rotation = slope.rotation;
			}
		}

		public void AlignTo(Transform t, Action a = null)
		{
			float	rt, dt;

			DisableNavigation();

			alignAction = a;

			startRotation = agentTransform.rotation;
			this.endRotation = t.rotation;
				
			startPosition = agentTransform.position;
			this.endPosition = t.position;

			// Each duration is the fourth root of a 0 to 1 measure. For example, a 90 degree turn
			// gives about 0.84 s and a 0.1 unit move about 0.56 s, and the longer one is used.
			// Distances of 1 or more cap at 1 s.
			rt = Quaternion.Angle(startRotation, endRotation) / 180;
			rt = Mathf.Sqrt(Mathf.Sqrt(rt));

			dt = Mathf.Clamp01(Vector3.Distance(startPosition, endPosition));
			dt = Mathf.Sqrt(Mathf.Sqrt(dt));

			alignDuration = Mathf.Max(rt, dt);

			alignTime = 0;

			isAligning = true;
		}

		public void Unalign(Action a = null)
		{
			float rt, dt;

			alignAction = a;

			startRotation = agentTransform.rotation;
			
			if (slope != null)
			{
				// preserve pitch and roll from slope
				this.endRotation = slope.CalculateRotation();
			}
			else
			{
				// clear the pitch and roll, leaving only heading
				this.endRotation = Quaternion.LookRotation(GeometryUtils.Orthogonal(agentTransform.forward), Vector3.up);
			}

			startPosition = agentTransform.position;
			this.endPosition = PointToNavMesh(agentTransform.position);
			this.endPosition = startPosition;
			
			rt = Quaternion.Angle(startRotation, endRotation) / 180;
			rt = Mathf.Sqrt(Mathf.Sqrt(rt));

			dt = Mathf.Clamp01(Vector3.Distance(startPosition, endPosition));
			dt = Mathf.Sqrt(Mathf.Sqrt(dt));

			alignDuration = Mathf.Max(rt, dt);
			
			alignTime = 0;
			
			isAligning = true;

			// Makes Update re-enable navigation when this tween completes.
			unalign = true;
		}

		protected void Dispatch()
		{
			Action d = targetAction;
			if (targetAction != null) targetAction();
			if (targetAction == d) targetAction = null;
		}

		public void AddWalkableLayer(string layerName)
		{
			// Sets the bit for the area index of the named navmesh area. RemoveWalkableLayer
			// clears it.
			agent.areaMask |= 1 << NavMesh.GetAreaFromName(layerName);
		}

		public void RemoveWalkableLayer(string layerName)
		{
			agent.areaMask &= ~(1 << NavMesh.GetAreaFromName(layerName));
		}
	}
}
