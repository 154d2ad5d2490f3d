// Plain stand-in of the engine's navigation (in the namespace older scripts use): the walkable ground is a
// set of flat discs that a scene registers (StandIn.Assets.NavMeshDisc), each with an area; an agent walks
// straight toward its destination at its speed and acceleration, braking to stop exactly there, and turns
// to face its motion. There is no path finding around holes or obstacles; an obstacle is data.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMesh
    {
        public const int AllAreas = -1;
        internal static readonly List<(Vector3 centre, float radius, int area)> discs = new List<(Vector3, float, int)>();
        static readonly List<string> areaNames = new List<string> { "Walkable", "Not Walkable", "Jump" };

        // The nearest walkable point of the masked areas within reach.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            float best = float.PositiveInfinity;
            foreach (var d in discs)
            {
                if ((areaMask & (1 << d.area)) == 0) continue;
                Vector3 offset = new Vector3(sourcePosition.x - d.centre.x, 0, sourcePosition.z - d.centre.z);
                Vector3 p = d.centre + Vector3.ClampMagnitude(offset, d.radius);
                float distance = Vector3.Distance(p, sourcePosition);
                if (distance > maxDistance || distance >= best) continue;
                best = distance;
                hit = new NavMeshHit { position = p, distance = distance, mask = 1 << d.area, hit = true };
            }
            return hit.hit;
        }

        public static int GetAreaFromName(string areaName)
        {
            // An unknown name is appended to the list here and its new index returned, so this
            // never fails; Unity's NavMesh.GetAreaFromName returns -1 for a name it does not know.
            if (!areaNames.Contains(areaName)) areaNames.Add(areaName);
            return areaNames.IndexOf(areaName);
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8;
        public float angularSpeed { get; set; } = 120;
        public float radius { get; set; } = 0.5f;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }

        [NonSerialized] bool hasPath, stopped, placed;
        [NonSerialized] Vector3 target, next;

        public Vector3 nextPosition
        {
            get { return placed ? next : transform.position; }
            set { next = value; placed = true; }
        }

        public Vector3 destination
        {
            get { return hasPath ? target : nextPosition; }
            set { SetDestination(value); }
        }

        public float remainingDistance { get { return hasPath ? Vector3.Distance(nextPosition, target) : 0; } }

        // The destination moves to the nearest walkable point of the agent's areas.
        public bool SetDestination(Vector3 target)
        {
            if (!NavMesh.SamplePosition(target, out NavMeshHit hit, float.PositiveInfinity, areaMask)) return false;
            this.target = hit.position;
            hasPath = true;
            stopped = false;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        public void Stop()
        {
            stopped = true;
            velocity = Vector3.zero;
        }

        internal override void EngineDisable()
        {
            ResetPath();
            placed = false;
        }

        internal static void StepAll(float dt)
        {
            if (dt <= 0) return;
            foreach (NavMeshAgent a in World.Find(typeof(NavMeshAgent)).Cast<NavMeshAgent>().Where(a => a.enabled).ToList()) a.Step(dt);
        }

        void Step(float dt)
        {
            Vector3 position = updatePosition ? transform.position : nextPosition;
            if (hasPath && !stopped)
            {
                Vector3 toTarget = target - position;
                float distance = toTarget.magnitude;
                float wanted = Mathf.Min(speed, Mathf.Sqrt(2 * acceleration * distance));
                float current = Mathf.MoveTowards(velocity.magnitude, wanted, acceleration * dt);
                if (distance <= Mathf.Max(current * dt, 1e-4f))
                {
                    position = target;
                    velocity = Vector3.zero;
                }
                else
                {
                    velocity = toTarget / distance * current;
                    position += velocity * dt;
                }
            }
            next = position;
            placed = true;
            if (updatePosition) transform.position = position;
            Vector3 flat = new Vector3(velocity.x, 0, velocity.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
            {
                Quaternion facing = Quaternion.LookRotation(flat);
                float angle = Quaternion.Angle(transform.rotation, facing);
                transform.rotation = Quaternion.Lerp(transform.rotation, facing, angle <= angularSpeed * dt ? 1 : angularSpeed * dt / angle);
            }
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public float radius { get; set; } = 0.5f;
    }
}
