using System;
using UnityEngine;

namespace Neighbor
{
	// Keeps a character near a followed agent (the crystal's): when the agent's goal is farther than the
	// follow distance the character walks to that distance from it, and when the agent comes too close it
	// steps back. An endpoint (a thing's examine position) replaces the agent until it is cleared.
	public class CharacterFollower : MonoBehaviour
	{
		public NavMeshAgent target;
		public float followDistance = 1.5f;
		public float closeDistance = 0.8f;
		public float slack = 0.5f;

		[NonSerialized]
		public CharacterFollowerState state;
		[NonSerialized]
		public bool useEndpoint;

		protected CharacterManager manager;
		protected float distance;
		protected bool holding;
		protected Vector3 lastGoal;

		void Awake()
		{
			manager = GetComponent<CharacterManager>();
			distance = followDistance;
		}

		void Update()
		{
			if (holding || useEndpoint || target == null)
			{
				return;
			}

			Vector3 goal = target.destination;
			Vector3 away = transform.position - goal;
			away.y = 0;
			float gap = away.magnitude;

			if (gap > distance + slack || (state == CharacterFollowerState.Following && Vector3.Distance(goal, lastGoal) > slack))
			{
				state = CharacterFollowerState.Following;
				Walk(goal);
			}
			else if (gap < distance * 0.5f && state != CharacterFollowerState.Avoiding)
			{
				state = CharacterFollowerState.Avoiding;
				Walk(goal);
			}
			else if (!manager.isMoving)
			{
				state = CharacterFollowerState.Idling;
			}
		}

		// Walks to the follow distance from the goal, facing it.
		void Walk(Vector3 goal)
		{
			Vector3 away = transform.position - goal;
			away.y = 0;
			Vector3 facing = away.sqrMagnitude > 0.0001f ? -away.normalized : transform.forward;
			lastGoal = goal;
			manager.MoveTo(goal - facing * distance, facing);
		}

		public void HoldPosition()
		{
			holding = true;
		}

		public void Continue()
		{
			holding = false;
		}

		public void SetEndpoint(Vector3 position, Vector3 forward, Action onReached)
		{
			useEndpoint = true;
			manager.MoveTo(position, forward, onReached);
		}

		public void ClearEndpoint()
		{
			useEndpoint = false;
		}

		// Walks to the follow distance from where the target is going.
		public void Reposition()
		{
			if (target != null)
			{
				state = CharacterFollowerState.Following;
				Walk(target.destination);
			}
		}

		public void DrawClose()
		{
			distance = closeDistance;
			Reposition();
		}

		public void PushAway()
		{
			distance = followDistance;
		}
	}
}
