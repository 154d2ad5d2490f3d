using System;
using UnityEngine;

namespace Neighbor
{
	// Drives a character's idle, walk and run animation states from the speed of its navigation agent, sets
	// the agent's speed from its mobility (0 walks, 1 may run), and knows the moving platform under it.
	public class CharacterPlatformMovement : MonoBehaviour
	{
		public string idleClip = "Idle";
		public string walkClip = "Walk";
		public string runClip = "Run";
		public float walkSpeed = 1f;
		public float runSpeed = 2.5f;
		public float idleSpeed = 0.05f;

		[NonSerialized]
		public float idleFactor = 1;
		[NonSerialized]
		public bool autoRotate = true;
		[NonSerialized]
		public float mobility = 1;
		[NonSerialized]
		public float gamepadMobilityFactor = 1;
		[NonSerialized]
		public Platform platform;
		[NonSerialized]
		public AnimationState idleState, walkState, runState;

		protected CharacterManager manager;

		public float clampedSpeed { get { return Mathf.Lerp(walkSpeed, runSpeed, mobility) * gamepadMobilityFactor; } }

		public bool idling { get { return manager.agent.velocity.magnitude < idleSpeed && !manager.isMoving; } }

		void Awake()
		{
			manager = GetComponent<CharacterManager>();
			Animation anim = GetComponent<Animation>();
			if (anim != null)
			{
				idleState = anim[idleClip];
				walkState = anim[walkClip];
				runState = anim[runClip];
			}
		}

		void Update()
		{
			platform = manager.FindPlatform(transform.position);
			manager.agent.speed = clampedSpeed;

			float speed = manager.agent.velocity.magnitude;
			float walk = Mathf.Clamp01(speed / walkSpeed);
			float run = Mathf.Clamp01((speed - walkSpeed) / (runSpeed - walkSpeed));
			SetState(idleState, (1 - walk) * idleFactor, 1);
			SetState(walkState, walk * (1 - run) + (1 - walk) * (1 - idleFactor), Mathf.Max(speed / walkSpeed, 1));
			SetState(runState, walk * run, speed / runSpeed);
		}

		void SetState(AnimationState state, float weight, float speed)
		{
			if (state != null)
			{
				state.enabled = true;
				state.weight = weight;
				state.speed = speed;
			}
		}

		// The facing the character settles on: level, or its own when none is given.
		public Vector3 AutoRotateDirection(Vector3 dir)
		{
			dir.y = 0;
			return dir.sqrMagnitude > 0.0001f ? dir.normalized : transform.forward;
		}
	}
}
