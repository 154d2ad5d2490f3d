using UnityEngine;

namespace Neighbor
{
	public static class Maths
	{
		// Speeds up toward the target at the acceleration, up to maxSpeed, and brakes in time to stop on it:
		// there it returns the target exactly, with the velocity exactly zero. Frame time is Time.deltaTime.
		public static float AccelerateTowards(float current, float target, ref float velocity, float acceleration, float maxSpeed = Mathf.Infinity)
		{
			float dt = Time.deltaTime;
			float distance = target - current;
			float wanted = Mathf.Sign(distance) * Mathf.Min(maxSpeed, Mathf.Sqrt(2 * acceleration * Mathf.Abs(distance)));
			velocity = Mathf.MoveTowards(velocity, wanted, acceleration * dt);
			if (Mathf.Abs(distance) <= Mathf.Abs(velocity) * dt && velocity * distance >= 0)
			{
				velocity = 0;
				return target;
			}
			return current + velocity * dt;
		}

		public static Vector3 AccelerateTowards(Vector3 current, Vector3 target, ref Vector3 velocity, float acceleration, float maxSpeed = Mathf.Infinity)
		{
			float dt = Time.deltaTime;
			Vector3 offset = target - current;
			float distance = offset.magnitude;
			Vector3 wanted = distance > 0 ? offset / distance * Mathf.Min(maxSpeed, Mathf.Sqrt(2 * acceleration * distance)) : Vector3.zero;
			velocity = Vector3.MoveTowards(velocity, wanted, acceleration * dt);
			if (distance <= velocity.magnitude * dt && Vector3.Dot(velocity, offset) >= 0)
			{
				velocity = Vector3.zero;
				return target;
			}
			return current + velocity * dt;
		}

		public static Vector2 PointwiseProduct(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x * b.x, a.y * b.y);
		}

		// Where v lies between min (0) and max (1).
		public static float Normalize(float v, float min, float max)
		{
			return (v - min) / (max - min);
		}
	}
}
