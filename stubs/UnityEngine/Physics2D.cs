// Plain stand-in of the engine's 2D physics components. The simulation itself is handed to the served
// package Aether.Physics2D by StandIn.Physics2DWorld; these classes hold the settings and map the
// engine's members onto it.
using System;
using nkast.Aether.Physics2D.Dynamics;
using StandIn;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public enum JointLimitState2D { Inactive = 0, LowerLimit = 1, UpperLimit = 2, EqualLimits = 3 }

    public sealed class Rigidbody2D : Component
    {
        [NonSerialized] internal Body body;
        [NonSerialized] internal Vector2 writtenPosition;
        [NonSerialized] internal float writtenRotation;
        [NonSerialized] internal Vector2 pendingForce;
        [NonSerialized] internal float pendingTorque;
        Vector2 pendingVelocity;
        float pendingAngularVelocity;
        bool kinematic;

        public float mass { get; set; } = 1;
        public float gravityScale { get; set; } = 1;
        public RigidbodyConstraints2D constraints { get; set; }

        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                if (body != null) body.BodyType = value ? BodyType.Kinematic : BodyType.Dynamic;
            }
        }

        public Vector2 velocity
        {
            get { return body != null ? Physics2DWorld.FromWorld(body.LinearVelocity) : pendingVelocity; }
            set
            {
                pendingVelocity = value;
                if (body != null) body.LinearVelocity = Physics2DWorld.ToWorld(value);
            }
        }

        // Degrees per second, as the engine counts them.
        public float angularVelocity
        {
            get { return body != null ? body.AngularVelocity * Mathf.Rad2Deg : pendingAngularVelocity; }
            set
            {
                pendingAngularVelocity = value;
                if (body != null) body.AngularVelocity = value * Mathf.Deg2Rad;
            }
        }

        public Vector2 position
        {
            get { return body != null ? Physics2DWorld.FromWorld(body.Position) : (Vector2)transform.position; }
            set
            {
                transform.position = new Vector3(value.x, value.y, transform.position.z);
                writtenPosition = value;
                if (body != null) body.SetTransform(Physics2DWorld.ToWorld(value), body.Rotation);
            }
        }

        /// <summary>
        /// rotation here can only be read, unlike Unity's Rigidbody2D.rotation, which can also be
        /// set.
        /// </summary>
        public float rotation { get { return body != null ? body.Rotation * Mathf.Rad2Deg : transform.eulerAngles.z; } }

        public void AddForce(Vector2 force) { pendingForce += force; }

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            pendingForce += force;
            Vector2 arm = position - this.position;
            pendingTorque += arm.x * force.y - arm.y * force.x;
        }

        public void AddTorque(float torque) { pendingTorque += torque; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            return Contains(new Vector2(local.x, local.y) - offset);
        }

        internal virtual bool Contains(Vector2 local) { return false; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool Contains(Vector2 local) { return local.sqrMagnitude <= radius * radius; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override bool Contains(Vector2 local) { return Math.Abs(local.x) <= size.x / 2 && Math.Abs(local.y) <= size.y / 2; }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }

    public struct JointTranslationLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    // Slides the connected body along a line through this body, at an angle in degrees from this body's x axis.
    public sealed class SliderJoint2D : AnchoredJoint2D
    {
        public float angle { get; set; }
        public bool useLimits { get; set; }
        public JointTranslationLimits2D limits { get; set; }
        public bool useMotor { get; set; }
        public JointMotor2D motor { get; set; } = new JointMotor2D { maxMotorTorque = 10000 };
        [NonSerialized] internal float translation;

        public JointLimitState2D limitState
        {
            get
            {
                if (!useLimits) return JointLimitState2D.Inactive;
                const float slop = 0.005f;
                if (limits.max - limits.min < slop) return JointLimitState2D.EqualLimits;
                if (translation <= limits.min + slop) return JointLimitState2D.LowerLimit;
                if (translation >= limits.max - slop) return JointLimitState2D.UpperLimit;
                return JointLimitState2D.Inactive;
            }
        }
    }

    // Keeps the connected body at linearOffset from this body (in this body's frame).
    public sealed class RelativeJoint2D : Joint2D
    {
        public Vector2 linearOffset { get; set; }
        public bool autoConfigureOffset { get; set; } = true;
        public float correctionScale { get; set; } = 0.3f;
        public float maxForce { get; set; } = 10000;
        public float maxTorque { get; set; } = 10000;
    }

    public class PhysicsUpdateBehaviour2D : Behaviour { }

    public sealed class ConstantForce2D : PhysicsUpdateBehaviour2D
    {
        public Vector2 force { get; set; }
        public Vector2 relativeForce { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    /// <summary>
    /// RaycastHit2D here has no implicit conversion to bool, unlike Unity's, so callers cannot
    /// write if (Physics2D.Raycast(...)) and must test collider for null instead.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }

    }

    public class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static float baumgarteScale { get; set; } = 0.2f;
        [Obsolete("Physics2D.minPenetrationForPenalty is deprecated.")]
        public static float minPenetrationForPenalty { get; set; } = 0.01f;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Physics2DWorld.Raycast(origin, direction, distance, layerMask);
        }
    }
}
