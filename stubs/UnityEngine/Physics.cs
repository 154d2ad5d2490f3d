// Plain stand-in of the engine's 3D physics queries: rays against sphere, box and capsule colliders
// (in their objects' transforms), with layer masks; trigger messages where boxes around the shapes overlap.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbody here has no members at all, unlike Unity's (mass, velocity, forces); it only marks
    /// an object for the trigger test in StepTriggers.
    /// </summary>
    public class Rigidbody : Component { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // Distance along the ray to the surface, with the normal there; the ray's direction is unit length.
        internal virtual bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            return false;
        }

        // The shape's box in its own space (centre, size), for trigger overlaps.
        internal virtual (Vector3 centre, Vector3 size) LocalBox() { return (Vector3.zero, Vector3.zero); }

        // The world box around the shape.
        internal (Vector3 min, Vector3 max) WorldBox()
        {
            var (c, size) = LocalBox();
            Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = transform.TransformPoint(c + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                min = Vector3.Min(min, corner);
                max = Vector3.Max(max, corner);
            }
            return (min, max);
        }

        // The same test in the collider's own space, where the shape is axis-aligned.
        internal bool HitLocal(Ray ray, Func<Vector3, Vector3, (bool hit, float t, Vector3 n)> shape, out float distance, out Vector3 normal)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            var r = shape(o, d);
            distance = 0;
            normal = Vector3.zero;
            if (!r.hit) return false;
            Vector3 world = transform.TransformPoint(o + d * r.t);
            distance = Vector3.Distance(ray.origin, world);
            normal = transform.TransformDirection(r.n).normalized;
            return true;
        }

        internal static (bool, float, Vector3) Sphere(Vector3 o, Vector3 d, Vector3 c, float radius)
        {
            Vector3 m = o - c;
            float a = Vector3.Dot(d, d), b = Vector3.Dot(m, d), k = Vector3.Dot(m, m) - radius * radius;
            float disc = b * b - a * k;
            if (disc < 0) return (false, 0, Vector3.zero);
            float t = (-b - (float)Math.Sqrt(disc)) / a;
            // If the ray starts inside the sphere, the first root is negative and the far root is
            // used instead, so the exit point counts as a hit; Unity's Raycast does not detect a
            // collider that the ray starts inside.
            if (t < 0) t = (-b + (float)Math.Sqrt(disc)) / a;
            if (t < 0) return (false, 0, Vector3.zero);
            return (true, t, (o + d * t - c).normalized);
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override (Vector3, Vector3) LocalBox() { return (center, Vector3.one * radius * 2); }

        internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            return HitLocal(ray, (o, d) => Sphere(o, d, center, radius), out distance, out normal);
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override (Vector3, Vector3) LocalBox() { return (center, size); }

        internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            return HitLocal(ray, (o, d) =>
            {
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                Vector3 n = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    float lo = center[i] - size[i] / 2, hi = center[i] + size[i] / 2;
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < lo || o[i] > hi) return (false, 0, Vector3.zero);
                        continue;
                    }
                    float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                    Vector3 axis = Vector3.zero;
                    axis[i] = t1 < t2 ? -1 : 1;
                    if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                    if (t1 > tMin) { tMin = t1; n = axis; }
                    tMax = Math.Min(tMax, t2);
                    if (tMin > tMax) return (false, 0, Vector3.zero);
                }
                if (tMax < 0) return (false, 0, Vector3.zero);
                // A ray starting inside the box hits here at distance 0, with a normal facing back
                // along the ray; Unity's Raycast does not report colliders that contain the ray's
                // origin.
                return tMin >= 0 ? (true, tMin, n) : (true, 0, -d.normalized);
            }, out distance, out normal);
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;

        internal override (Vector3, Vector3) LocalBox()
        {
            Vector3 size = Vector3.one * radius * 2;
            size[direction] = Math.Max(height, radius * 2);
            return (center, size);
        }

        // The nearest hit on the two end spheres and the cylinder between them.
        internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            return HitLocal(ray, (o, d) =>
            {
                Vector3 axis = Vector3.zero;
                axis[direction] = 1;
                float half = Math.Max(0, height / 2 - radius);
                Vector3 a = center - axis * half, b = center + axis * half;
                var best = (hit: false, t: float.MaxValue, n: Vector3.zero);
                foreach (var s in new[] { Sphere(o, d, a, radius), Sphere(o, d, b, radius) })
                    if (s.Item1 && s.Item2 < best.t) best = (true, s.Item2, s.Item3);
                Vector3 op = o - a - axis * Vector3.Dot(o - a, axis), dp = d - axis * Vector3.Dot(d, axis);
                var cyl = Sphere(op, dp, Vector3.zero, radius);
                if (cyl.Item1 && cyl.Item2 < best.t)
                {
                    float along = Vector3.Dot(o + d * cyl.Item2 - a, axis);
                    if (along >= 0 && along <= 2 * half) best = (true, cyl.Item2, cyl.Item3);
                }
                return best;
            }, out distance, out normal);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // The nearest enabled collider of an active object on the masked layers.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in World.Find(typeof(Collider)).Cast<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.Hit(ray, out float distance, out Vector3 normal) || distance > maxDistance || (found && distance >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, distance = distance, normal = normal, point = ray.GetPoint(distance) };
                found = true;
            }
            return found;
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void ClearTriggers() { touching.Clear(); }

        // Trigger messages after each physics step: a trigger and another collider whose boxes overlap,
        // one of the two with a rigidbody, are told OnTriggerEnter, then OnTriggerStay, then OnTriggerExit.
        internal static void StepTriggers()
        {
            var all = World.Find(typeof(Collider)).Cast<Collider>().Where(c => c.enabled)
                .Select(c => (collider: c, box: c.WorldBox(), body: c.attachedRigidbody != null)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in all.Where(c => c.collider.isTrigger))
                foreach (var o in all)
                {
                    if (o.collider.gameObject == t.collider.gameObject || (!t.body && !o.body)) continue;
                    var (a, b) = (t.box, o.box);
                    if (a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z)
                        now.Add((t.collider, o.collider));
                }
            foreach (var pair in now)
                Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (!pair.Item1.destroyed && !pair.Item2.destroyed) Tell(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell((Collider trigger, Collider other) pair, string message)
        {
            pair.trigger.gameObject.SendMessage(message, pair.other, SendMessageOptions.DontRequireReceiver);
            pair.other.gameObject.SendMessage(message, pair.trigger, SendMessageOptions.DontRequireReceiver);
        }

        // OnMouseDown: a press goes to the scripts of the collider under it, from the front camera back.
        internal static void Pointer()
        {
            if (!Input.GetMouseButtonDown(0)) return;
            foreach (Camera cam in World.Find(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth))
                if (Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, cam.farClipPlane, DefaultRaycastLayers))
                {
                    foreach (MonoBehaviour mb in hit.collider.GetComponents<MonoBehaviour>())
                        if (mb.isActiveAndEnabled && Messages.Has(mb, "OnMouseDown")) Messages.Call(mb, "OnMouseDown");
                    return;
                }
        }
    }
}
