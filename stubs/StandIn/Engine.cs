// The stand-in's own driver (not engine API): reset, scene registration, frames, the log; what the
// devices report; the assets a scene file would point at.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public sealed class SceneEntry
        {
            public string name;
            public int buildIndex;
            internal Action build;
        }

        static readonly List<SceneEntry> scenes = new List<SceneEntry>();

        // Every line logged since the last Reset; printed too while Echo is set (the host sets it).
        public static readonly List<string> Log = new List<string>();
        public static bool Echo;
        public static bool QuitRequested;

        // An empty world at time 0, with prefs, registrations, devices and the log cleared.
        public static void Reset(int seed = 0)
        {
            foreach (GameObject g in World.objects.ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            World.Clear();
            Loop.Clear();
            Physics2DWorld.Clear();
            LeanTween.Clear();
            Input.Clear();
            Devices.Clear();
            scenes.Clear();
            Log.Clear();
            QuitRequested = false;
            UnityEngine.Random.rng = new System.Random(seed);
            PlayerPrefs.Load(null);
            Resources.Clear();
            NavMesh.discs.Clear();
            Physics.ClearTriggers();
            Shader.globals.Clear();
            GUI.BeginFrame();
            AudioSource.sounding.Clear();
            AudioListener.pause = false;
            AudioListener.volume = 1;
            UnityEngine.Cursor.visible = true;
        }

        // Build index = order of registration; a scene without a builder is not in the build.
        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new SceneEntry { name = name, buildIndex = scenes.Count, build = build });
        }

        public static void Step() { Loop.Step(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Loop.FixedDelta - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Loop.Step();
        }

        // The stored PlayerPrefs, one "key = value" line each.
        public static string Prefs()
        {
            return string.Join("\n", PlayerPrefs.values.OrderBy(p => p.Key, StringComparer.Ordinal)
                .Select(p => p.Key + " = " + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
        }

        internal static SceneEntry Entry(string name)
        {
            SceneEntry e = scenes.FirstOrDefault(s => s.name == name && s.build != null);
            if (e == null) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return e;
        }

        internal static SceneEntry Entry(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < scenes.Count && scenes[buildIndex].build != null) return scenes[buildIndex];
            Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        internal static void Print(string line)
        {
            Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }
    }

    // What the devices would report; Input reads it once a frame.
    public static class Devices
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly bool[] buttons = new bool[3];
        internal static readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
        internal static Vector3 mouse;
        internal static Vector3 acceleration = new Vector3(0, 0, -1);

        internal static void Clear()
        {
            keys.Clear();
            Array.Clear(buttons, 0, 3);
            fingers.Clear();
            mouse = Vector3.zero;
            acceleration = new Vector3(0, 0, -1);
            UnityEngine.Screen.w = 1920;
            UnityEngine.Screen.h = 1080;
        }

        public static void SetMouse(float x, float y) { mouse = new Vector3(x, y, 0); }
        public static void SetButton(int button, bool down) { buttons[button] = down; }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetTouch(int finger, float x, float y) { fingers[finger] = new Vector2(x, y); }
        public static void LiftTouch(int finger) { fingers.Remove(finger); }
        public static void SetAcceleration(Vector3 value) { acceleration = value; }
    }

    // The assets a scene file would point at: prefabs, data files as TextAssets, blank clips, sprites and textures.
    public static class Assets
    {
        static readonly SceneData AssetScene = new SceneData { name = "Assets", loaded = false };

        // A GameObject that lives as an asset: never started, never found; Instantiate makes live copies.
        public static GameObject Prefab(string name)
        {
            SceneData keep = World.building;
            World.building = AssetScene;
            GameObject go = new GameObject(name);
            World.building = keep;
            World.MakeAsset(go);
            return go;
        }

        public static TextAsset Text(string path)
        {
            return new TextAsset { name = Path.GetFileNameWithoutExtension(path), content = File.ReadAllText(path) };
        }

        public static AudioClip Clip(string name, float seconds) { return new AudioClip { name = name, seconds = seconds }; }

        public static Texture2D Texture(string name, int width, int height) { return new Texture2D(width, height) { name = name }; }

        public static Sprite Sprite(string name, int width, int height) { return new Sprite { name = name, tex = Texture(name, width, height) }; }

        public static Material Material(string name) { return new Material { name = name }; }

        public static void ResourcesFolder(string path) { Resources.roots.Add(path); }

        // Flat walkable ground for navigation agents: a disc of the given navigation area.
        public static void NavMeshDisc(Vector3 centre, float radius, int area = 0) { NavMesh.discs.Add((centre, radius, area)); }

        public static void PrefsFile(string path) { PlayerPrefs.Load(path); }
    }
}
