// Plain stand-in of the engine's Mathf, Color, Color32, Rect, Bounds, Ray, Plane, AnimationCurve and Gradient.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8);
        }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Asin(float f) { return (float)Math.Asin(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Exp(float power) { return (float)Math.Exp(power); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Sign(float f) { return f >= 0 ? 1f : -1f; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
        public static float InverseLerp(float a, float b, float value) { return a != b ? Clamp01((value - a) / (b - a)) : 0; }
        public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0, length); }
        public static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360);
            return d > 180 ? d - 360 : d;
        }
        public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
        }
        public static float MoveTowardsAngle(float current, float target, float maxDelta)
        {
            float d = DeltaAngle(current, target);
            if (-maxDelta < d && d < maxDelta) return target;
            return MoveTowards(current, current + d, maxDelta);
        }
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            // Critically damped spring, the usual closed form.
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target, origTarget = target, maxChange = maxSpeed * smoothTime;
            change = Clamp(change, -maxChange, maxChange);
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (origTarget - current > 0 == output > origTarget)
            {
                output = origTarget;
                currentVelocity = deltaTime > 0 ? (output - origTarget) / deltaTime : 0;
            }
            return output;
        }

        // Smooth value noise in [0, 1] with the same lattice for every run.
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
            float xf = x - xi, yf = y - yi;
            float u = xf * xf * (3 - 2 * xf), v = yf * yf * (3 - 2 * yf);
            float a = Lerp(Grad(xi, yi, xf, yf), Grad(xi + 1, yi, xf - 1, yf), u);
            float b = Lerp(Grad(xi, yi + 1, xf, yf - 1), Grad(xi + 1, yi + 1, xf - 1, yf - 1), u);
            // Clamped to [0, 1] here, while Unity's PerlinNoise can return values slightly below 0
            // or above 1.
            return Clamp01(Lerp(a, b, v) * 0.7071f + 0.5f);
        }

        static float Grad(int xi, int yi, float dx, float dy)
        {
            unchecked
            {
                uint h = (uint)(xi * 374761393 + yi * 668265263);
                h = (h ^ (h >> 13)) * 1274126177;
                double angle = (h & 0xffff) / 65536.0 * 2 * Math.PI;
                return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
            }
        }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color blue { get { return new Color(0, 0, 1, 1); } }
        public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
        public static Color cyan { get { return new Color(0, 1, 1, 1); } }
        public static Color magenta { get { return new Color(1, 0, 1, 1); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator *(Color a, float b) { return new Color(a.r * b, a.g * b, a.b * b, a.a * b); }
        public static bool operator ==(Color a, Color b) { return (Vector4)a == (Vector4)b; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

        public override bool Equals(object other) { return other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a); }
        public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    [Serializable]
    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float xMin { get { return Math.Min(x, x + width); } }
        public float xMax { get { return Math.Max(x, x + width); } }
        public float yMin { get { return Math.Min(y, y + height); } }
        public float yMax { get { return Math.Max(y, y + height); } }
        public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }
        public Vector2 size { get { return new Vector2(width, height); } }

        public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
    }

    public struct Ray
    {
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

        public Vector3 GetPoint(float distance) { return origin + dir * distance; }
    }

    public struct Plane
    {
        Vector3 n;
        float d;

        public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; d = -Vector3.Dot(n, inPoint); }

        public Vector3 normal { get { return n; } }

        public float GetDistanceToPoint(Vector3 inPt) { return Vector3.Dot(n, inPt) + d; }

        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, n), ndot = -Vector3.Dot(ray.origin, n) - d;
            // Treats the ray as parallel when the dot product is under 1e-6. Unity's Plane.Raycast
            // tests it against zero with Mathf.Approximately, a much smaller band, so nearly
            // parallel rays that hit in Unity miss here.
            if (Math.Abs(vdot) < 1e-6f) { enter = 0; return false; }
            enter = ndot / vdot;
            return enter > 0;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public List<Keyframe> keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys.AddRange(keys); this.keys.Sort((a, b) => a.time.CompareTo(b.time)); }

        // Adds a key with smooth tangents (the slope through its neighbours), as the engine does for keys added in code.
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < keys.Count && keys[i].time < time) i++;
            if (i < keys.Count && keys[i].time == time) return -1;
            keys.Insert(i, new Keyframe(time, value));
            for (int k = Math.Max(0, i - 1); k <= Math.Min(keys.Count - 1, i + 1); k++) Smooth(k);
            return i;
        }

        void Smooth(int k)
        {
            Keyframe key = keys[k];
            float slope = 0;
            if (k > 0 && k < keys.Count - 1)
            {
                Keyframe a = keys[k - 1], b = keys[k + 1];
                slope = (b.value - a.value) / (b.time - a.time);
            }
            else if (keys.Count > 1)
            {
                Keyframe a = keys[k == 0 ? 0 : k - 1], b = keys[k == 0 ? 1 : k];
                slope = (b.value - a.value) / (b.time - a.time);
            }
            key.inTangent = key.outTangent = slope;
            keys[k] = key;
        }

        // Hermite interpolation between the two keys around the time, clamped at the ends.
        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Count - 1].time) return keys[keys.Count - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe a = keys[i - 1], b = keys[i];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    [Serializable]
    public class Gradient
    {
        public List<float> times = new List<float>();
        public List<Color> colors = new List<Color>();

        // Linear blend between the two colour keys around the time.
        public Color Evaluate(float time)
        {
            if (colors.Count == 0) return Color.white;
            if (time <= times[0]) return colors[0];
            for (int i = 1; i < times.Count; i++)
                if (time <= times[i]) return Color.Lerp(colors[i - 1], colors[i], Mathf.InverseLerp(times[i - 1], times[i], time));
            return colors[colors.Count - 1];
        }
    }
}
