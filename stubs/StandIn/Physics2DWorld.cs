// The stand-in's glue to Aether.Physics2D (not engine API): before each fixed step the active Rigidbody2D,
// Collider2D and Joint2D components are mirrored into an Aether world (bodies teleported where game code
// moved their transforms), the world steps, dynamic bodies write their transforms back, and the contacts
// raise OnCollisionEnter2D/Stay2D/Exit2D. Lengths are scaled by five inside the world, where the solver
// is tuned for objects of a metre or so.
using System;
using System.Collections.Generic;
using System.Linq;
using nkast.Aether.Physics2D.Collision;
using nkast.Aether.Physics2D.Collision.Shapes;
using nkast.Aether.Physics2D.Common;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Joints;
using UnityEngine;
using AVector2 = nkast.Aether.Physics2D.Common.Vector2;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Transform = UnityEngine.Transform;
using nkast.Aether.Physics2D.Dynamics.Contacts;
using AWorld = nkast.Aether.Physics2D.Dynamics.World;

namespace StandIn
{
    internal static class Physics2DWorld
    {
        const float Scale = 5;
        static AWorld world;
        static Body ground;
        static readonly Dictionary<Rigidbody2D, Body> bodies = new Dictionary<Rigidbody2D, Body>();
        static readonly Dictionary<Collider2D, (Body body, Fixture fixture, string key)> fixtures = new Dictionary<Collider2D, (Body, Fixture, string)>();
        static readonly Dictionary<Joint2D, (Joint joint, Body a, Body b)> joints = new Dictionary<Joint2D, (Joint, Body, Body)>();
        static readonly Dictionary<(Collider2D, Collider2D), Collision2D[]> touching = new Dictionary<(Collider2D, Collider2D), Collision2D[]>();

        internal static AVector2 ToWorld(Vector2 v) { return new AVector2(v.x * Scale, v.y * Scale); }
        internal static Vector2 FromWorld(AVector2 v) { return new Vector2(v.X / Scale, v.Y / Scale); }

        internal static void Clear()
        {
            world = null;
            bodies.Clear();
            fixtures.Clear();
            joints.Clear();
            touching.Clear();
        }

        static bool Live(Component c) { return !c.destroyed && World.IsLive(c.go) && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabledFlag); }

        // Mirrors the scene's components into the Aether world.
        static void Sync()
        {
            var rbs = World.Find(typeof(Rigidbody2D)).Cast<Rigidbody2D>().Where(Live).ToList();
            var cols = World.Find(typeof(Collider2D)).Cast<Collider2D>().Where(Live).ToList();
            if (world == null)
            {
                if (rbs.Count == 0 && cols.Count == 0) return;
                world = new AWorld(ToWorld(Physics2D.gravity));
                ground = world.CreateBody(AVector2.Zero, 0, BodyType.Static);
            }
            world.Gravity = ToWorld(Physics2D.gravity);

            foreach (var gone in bodies.Keys.Except(rbs).ToList())
            {
                world.Remove(bodies[gone]);
                gone.body = null;
                bodies.Remove(gone);
            }
            foreach (Rigidbody2D rb in rbs)
            {
                if (!bodies.TryGetValue(rb, out Body body))
                {
                    body = world.CreateBody(ToWorld(rb.transform.position), rb.transform.eulerAngles.z * Mathf.Deg2Rad, rb.isKinematic ? BodyType.Kinematic : BodyType.Dynamic);
                    bodies[rb] = body;
                    float angular = rb.angularVelocity;
                    Vector2 velocity = rb.velocity;
                    rb.body = body;
                    rb.velocity = velocity;
                    rb.angularVelocity = angular;
                    Written(rb);
                }
                Vector2 p = rb.transform.position;
                float rot = rb.transform.eulerAngles.z;
                // Kinematic bodies are set to their transform every step and are never written
                // back, so a velocity given to a kinematic Rigidbody2D never moves it, unlike
                // Unity.
                if (rb.isKinematic || (p - rb.writtenPosition).sqrMagnitude > 1e-12f || Math.Abs(Mathf.DeltaAngle(rot, rb.writtenRotation)) > 1e-3f)
                {
                    body.SetTransform(ToWorld(p), rot * Mathf.Deg2Rad);
                    Written(rb);
                }
                body.FixedRotation = (rb.constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            }

            foreach (var gone in fixtures.Keys.Except(cols).ToList()) RemoveFixture(gone);
            foreach (Collider2D c in cols)
            {
                Rigidbody2D rb = c.attachedRigidbody;
                Body owner = rb != null && bodies.TryGetValue(rb, out Body b) ? b : null;
                Transform frame = owner != null ? rb.transform : c.transform;
                Shape shape = MakeShape(c, frame);
                string key = (owner != null ? owner.GetHashCode() : -1) + "|" + c.isTrigger + "|" + Describe(shape);
                if (fixtures.TryGetValue(c, out var f) && f.key == key)
                {
                    if (owner == null) Place(f.body, c.transform);
                    continue;
                }
                RemoveFixture(c);
                Body body = owner ?? world.CreateBody(AVector2.Zero, 0, BodyType.Static);
                if (owner == null) Place(body, c.transform);
                Fixture fixture = body.CreateFixture(shape);
                fixture.IsSensor = c.isTrigger;
                // PhysicsMaterial2D is not read: every fixture gets Unity's default friction of
                // 0.4 and no bounce.
                fixture.Friction = 0.4f;
                fixture.Tag = c;
                fixtures[c] = (body, fixture, key);
                if (owner != null) SetMass(rb, owner);
            }

            var js = World.Find(typeof(Joint2D)).Cast<Joint2D>().Where(Live).ToList();
            foreach (var j in joints.Keys.ToList())
            {
                var e = joints[j];
                Body a = j.GetComponent<Rigidbody2D>()?.body, bb = j.connectedBody != null ? j.connectedBody.body : ground;
                if (!js.Contains(j) || e.a != a || e.b != bb)
                {
                    if (e.joint.World != null) world.Remove(e.joint);
                    joints.Remove(j);
                }
            }
            foreach (Joint2D j in js)
            {
                Body a = j.GetComponent<Rigidbody2D>()?.body, b = j.connectedBody != null ? j.connectedBody.body : ground;
                if (a == null || b == null) continue;
                if (!joints.TryGetValue(j, out var e))
                {
                    Joint joint = MakeJoint(j, a, b);
                    world.Add(joint);
                    joints[j] = (joint, a, b);
                    e = joints[j];
                }
                Configure(j, e.joint);
            }
        }

        static void Written(Rigidbody2D rb)
        {
            rb.writtenPosition = rb.transform.position;
            rb.writtenRotation = rb.transform.eulerAngles.z;
        }

        static void Place(Body body, UnityEngine.Transform t)
        {
            AVector2 p = ToWorld(t.position);
            float r = t.eulerAngles.z * Mathf.Deg2Rad;
            if ((body.Position - p).LengthSquared() > 1e-10f || Math.Abs(body.Rotation - r) > 1e-5f) body.SetTransform(p, r);
        }

        static void RemoveFixture(Collider2D c)
        {
            if (!fixtures.TryGetValue(c, out var f)) return;
            fixtures.Remove(c);
            if (f.body.World == null) return;
            if (f.body.BodyType == BodyType.Static && f.body != ground) world.Remove(f.body);
            else f.body.Remove(f.fixture);
        }

        // Unity's default mass (1, or what the rigidbody says) with the inertia the shapes give.
        static void SetMass(Rigidbody2D rb, Body body)
        {
            body.ResetMassData();
            float m = body.Mass, i = body.Inertia;
            body.Mass = rb.mass;
            if (m > 0) body.Inertia = i * rb.mass / m;
        }

        // The collider's shape in the frame of the body that carries it, in world units.
        static Shape MakeShape(Collider2D c, UnityEngine.Transform frame)
        {
            Func<Vector2, AVector2> local = p =>
            {
                Vector3 w = c.transform.TransformPoint(p);
                Vector3 l = Quaternion.Inverse(frame.rotation) * (w - frame.position);
                return new AVector2(l.x * Scale, l.y * Scale);
            };
            Vector3 s = c.transform.lossyScale;
            if (c is CircleCollider2D circle)
                return new CircleShape(circle.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) * Scale, 1) { Position = local(circle.offset) };
            BoxCollider2D box = (BoxCollider2D)c;
            Vector2 h = box.size / 2;
            var corners = new Vertices { local(box.offset + new Vector2(-h.x, -h.y)), local(box.offset + new Vector2(h.x, -h.y)), local(box.offset + new Vector2(h.x, h.y)), local(box.offset + new Vector2(-h.x, h.y)) };
            if (corners.GetSignedArea() < 0) corners.Reverse();
            return new PolygonShape(corners, 1);
        }

        static string Describe(Shape shape)
        {
            if (shape is CircleShape c) return "c" + Math.Round(c.Radius, 4) + "," + Math.Round(c.Position.X, 4) + "," + Math.Round(c.Position.Y, 4);
            return string.Join(";", ((PolygonShape)shape).Vertices.Select(v => Math.Round(v.X, 4) + "," + Math.Round(v.Y, 4)));
        }

        static Joint MakeJoint(Joint2D j, Body a, Body b)
        {
            if (j is SliderJoint2D s)
            {
                float r = s.angle * Mathf.Deg2Rad;
                return new PrismaticJoint(a, b, ToWorld(s.anchor), ToWorld(s.connectedAnchor), new AVector2((float)Math.Cos(r), (float)Math.Sin(r)), false);
            }
            // Any joint type other than SliderJoint2D becomes a motor joint, and only
            // RelativeJoint2D settings are applied to it, while Unity builds each joint type with
            // its own behaviour.
            return new MotorJoint(a, b, false);
        }

        static void Configure(Joint2D j, Joint joint)
        {
            if (j is SliderJoint2D s && joint is PrismaticJoint p)
            {
                p.LimitEnabled = s.useLimits;
                p.SetLimits(s.limits.min * Scale, s.limits.max * Scale);
                p.MotorEnabled = s.useMotor;
                p.MotorSpeed = s.motor.motorSpeed * Scale;
                p.MaxMotorForce = s.motor.maxMotorTorque * Scale;
                s.translation = p.JointTranslation / Scale;
            }
            else if (j is RelativeJoint2D r && joint is MotorJoint m)
            {
                m.LinearOffset = ToWorld(r.linearOffset);
                m.MaxForce = r.maxForce * Scale;
                m.MaxTorque = r.maxTorque * Scale * Scale;
            }
        }

        // One fixed step: forces, the world, transforms written back, then the collision messages.
        internal static void Step(float dt)
        {
            Sync();
            if (world == null) return;
            AVector2 gravity = ToWorld(Physics2D.gravity);
            foreach (var e in bodies)
            {
                Rigidbody2D rb = e.Key;
                Body body = e.Value;
                Vector2 force = rb.pendingForce;
                foreach (ConstantForce2D cf in rb.GetComponents<ConstantForce2D>())
                    if (cf.isActiveAndEnabled) force += cf.force + (Vector2)(Quaternion.Euler(0, 0, rb.rotation) * cf.relativeForce);
                if (body.BodyType == BodyType.Dynamic)
                {
                    body.ApplyForce(ToWorld(force) + gravity * (rb.gravityScale - 1) * body.Mass);
                    body.ApplyTorque(rb.pendingTorque * Scale * Scale);
                    // Only FreezePositionX is honoured, here and again after the step;
                    // FreezePositionY has no effect in this stub, unlike Unity.
                    if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) body.LinearVelocity = new AVector2(0, body.LinearVelocity.Y);
                }
                rb.pendingForce = Vector2.zero;
                rb.pendingTorque = 0;
            }
            world.Step(dt);
            foreach (var e in bodies)
            {
                Rigidbody2D rb = e.Key;
                Body body = e.Value;
                if (body.BodyType != BodyType.Dynamic || rb.destroyed) continue;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                    body.SetTransform(new AVector2(rb.writtenPosition.x * Scale, body.Position.Y), body.Rotation);
                Vector2 p = FromWorld(body.Position);
                rb.transform.position = new Vector3(p.x, p.y, rb.transform.position.z);
                rb.transform.rotation = Quaternion.Euler(0, 0, body.Rotation * Mathf.Rad2Deg);
                Written(rb);
            }
            foreach (var e in joints) Configure(e.Key, e.Value.joint);
            Contacts();
        }

        static void Contacts()
        {
            var now = new Dictionary<(Collider2D, Collider2D), Collision2D[]>();
            for (Contact c = world.ContactList.Next; c != world.ContactList; c = c.Next)
            {
                // Contacts involving a trigger are skipped, and no OnTriggerEnter2D, Stay2D or
                // Exit2D is raised here, while Unity sends them for triggers.
                if (!c.IsTouching || c.FixtureA.IsSensor || c.FixtureB.IsSensor) continue;
                Collider2D a = (Collider2D)c.FixtureA.Tag, b = (Collider2D)c.FixtureB.Tag;
                c.GetWorldManifold(out AVector2 n, out FixedArray2<AVector2> points);
                // Only the manifold's first point is reported, where Unity lists every contact
                // point of the pair.
                Vector2 normal = new Vector2(n.X, n.Y), point = FromWorld(points[0]);
                Vector2 va = FromWorld(c.FixtureA.Body.LinearVelocity), vb = FromWorld(c.FixtureB.Body.LinearVelocity);
                now[(a, b)] = new[]
                {
                    new Collision2D { collider = b, relativeVelocity = vb - va, contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } },
                    new Collision2D { collider = a, relativeVelocity = va - vb, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } },
                };
            }
            foreach (var e in now) Send(e.Key, e.Value, touching.ContainsKey(e.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            foreach (var e in touching) if (!now.ContainsKey(e.Key)) Send(e.Key, e.Value, "OnCollisionExit2D");
            touching.Clear();
            foreach (var e in now) touching[e.Key] = e.Value;
        }

        static void Send((Collider2D a, Collider2D b) pair, Collision2D[] collisions, string message)
        {
            Deliver(pair.a, collisions[0], message);
            Deliver(pair.b, collisions[1], message);
        }

        // To the collider's object and to its rigidbody's object, as the engine sends them.
        static void Deliver(Collider2D c, Collision2D collision, string message)
        {
            if (c.destroyed || !World.IsLive(c.go)) return;
            c.gameObject.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
        }

        // A ray from the origin; one that starts inside a collider hits it there (a zero direction asks only that).
        internal static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Sync();
            if (world == null) return new RaycastHit2D();
            Func<Fixture, bool> wanted = f => f.Tag is Collider2D c && (layerMask & (1 << c.gameObject.layer)) != 0;
            AVector2 o = ToWorld(origin);
            Fixture inside = null;
            world.QueryAABB(f =>
            {
                if (wanted(f) && f.TestPoint(ref o)) { inside = f; return false; }
                return true;
            }, new AABB(o - new AVector2(0.001f, 0.001f), o + new AVector2(0.001f, 0.001f)));
            if (inside != null) return new RaycastHit2D { collider = (Collider2D)inside.Tag, point = origin };
            if (direction.sqrMagnitude < 1e-12f) return new RaycastHit2D();

            // The ray is cut at 1000 units, so a hit farther away is missed even when distance is
            // infinite, which is Unity's default.
            float length = Math.Min(distance, 1000f);
            AVector2 end = ToWorld(origin + direction.normalized * length);
            RaycastHit2D hit = new RaycastHit2D();
            world.RayCast((f, point, normal, fraction) =>
            {
                if (!wanted(f)) return -1;
                hit = new RaycastHit2D { collider = (Collider2D)f.Tag, point = FromWorld(point), normal = new Vector2(normal.X, normal.Y), distance = fraction * length };
                return fraction;
            }, o, end);
            return hit;
        }
    }
}
