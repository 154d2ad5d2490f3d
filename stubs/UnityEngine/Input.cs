// Plain stand-in of the engine's Input: what StandIn.Devices reports, read once a frame, with the
// down/up edges and touch phases the engine derives from it. Touch 0 is mirrored into the mouse.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Backslash = 92,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // The device's gyroscope: off unless the game turns it on; the stand-in's device lies still.
    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
    }

    public sealed class Input
    {
        static Gyroscope gyroscope = new Gyroscope();
        public static Gyroscope gyro { get { return gyroscope; } }

        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static readonly Dictionary<int, Vector2> lastFingers = new Dictionary<int, Vector2>();
        static Touch[] touchList = new Touch[0];
        static Vector3 mouse, lastMouse;

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); lastFingers.Clear();
            Array.Clear(buttons, 0, 3);
            touchList = new Touch[0];
            mouse = lastMouse = Vector3.zero;
            gyroscope = new Gyroscope();
        }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (KeyCode k in Devices.keys) if (!held.Contains(k)) down.Add(k);
            foreach (KeyCode k in held) if (!Devices.keys.Contains(k)) up.Add(k);
            held.Clear();
            held.UnionWith(Devices.keys);

            var touches = new List<Touch>();
            foreach (var f in Devices.fingers.OrderBy(f => f.Key))
            {
                bool had = lastFingers.TryGetValue(f.Key, out Vector2 before);
                Vector2 delta = had ? f.Value - before : Vector2.zero;
                touches.Add(new Touch { fingerId = f.Key, position = f.Value, deltaPosition = delta, phase = !had ? TouchPhase.Began : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary });
            }
            foreach (var f in lastFingers.Where(f => !Devices.fingers.ContainsKey(f.Key)).OrderBy(f => f.Key))
                touches.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Ended });
            touchList = touches.ToArray();
            lastFingers.Clear();
            foreach (var f in Devices.fingers) lastFingers[f.Key] = f.Value;

            lastMouse = mouse;
            mouse = Devices.mouse;
            bool finger0 = Devices.fingers.TryGetValue(0, out Vector2 p0);
            if (finger0 || touchList.Any(t => t.fingerId == 0)) mouse = finger0 ? p0 : touchList.First(t => t.fingerId == 0).position;
            for (int i = 0; i < 3; i++)
            {
                bool now = Devices.buttons[i] || (i == 0 && finger0);
                buttonsDown[i] = now && !buttons[i];
                buttonsUp[i] = !now && buttons[i];
                buttons[i] = now;
            }
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyDown(string name) { return down.Contains(KeyFromName(name)); }

        internal static KeyCode KeyFromName(string name)
        {
            name = name.ToLowerInvariant();
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return (KeyCode)name[0];
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
            // Key names that Unity also accepts, such as "f1" or "left shift", are not listed here
            // and throw.
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": case "enter": return KeyCode.Return;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "backspace": return KeyCode.Backspace;
                case "tab": return KeyCode.Tab;
                case "\\": return KeyCode.Backslash;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Fixed at true in this stub, while in Unity it tells whether a mouse device is detected.
        /// </summary>
        public static bool mousePresent { get { return true; } }

        public static float GetAxis(string axisName)
        {
            // Only the two mouse axes exist here, and any other name throws. So axes that a new
            // Unity project sets up by default, such as "Horizontal" and "Vertical", fail in this
            // stub.
            switch (axisName)
            {
                case "Mouse X": return (mouse.x - lastMouse.x) * 0.1f;
                case "Mouse Y": return (mouse.y - lastMouse.y) * 0.1f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static Vector3 acceleration { get { return Devices.acceleration; } }
    }
}
