// Plain stand-in of the engine's Time, Screen, Application, Cursor, Random, Debug, Gizmos, PlayerPrefs
// and Resources, driven by StandIn.Engine and the files the host names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float time { get { return Loop.inFixed ? Loop.fixedTime : Loop.time; } }
        public static float deltaTime { get { return Loop.inFixed ? Loop.FixedDelta : Loop.deltaTime; } }
        public static float fixedTime { get { return Loop.fixedTime; } }
        public static float fixedDeltaTime { get { return Loop.FixedDelta; } }
        public static float realtimeSinceStartup { get { return Loop.unscaledTime; } }
        public static int frameCount { get { return Loop.frameCount; } }
        public static float timeScale { get { return Loop.timeScale; } set { Loop.timeScale = Math.Max(0, value); } }
        public static int captureFramerate { get { return Loop.captureFramerate; } set { Loop.captureFramerate = value; } }
    }

    public sealed class Screen
    {
        internal static int w = 1920, h = 1080;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
        /// <summary>
        /// A fixed 96 in this stub, whereas Unity reports the display's own dpi, or 0 when it is
        /// unknown.
        /// </summary>
        public static float dpi { get { return 96; } }
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { English = 10, Italian = 21, Unknown = 42 }

    public sealed class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This stub only prints the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("[open-url] " + url); }

        // No renderer: the screenshot is a blank placeholder file.
        public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, new byte[0]); }
        /// <summary>
        /// superSize is ignored in this stub, whereas Unity multiplies the capture resolution by
        /// it.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }
    }

    // The stand-in's device has no gyroscope.
    public sealed class SystemInfo
    {
        public static bool supportsGyroscope { get { return false; } }
    }

    public sealed class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public sealed class Random
    {
        internal static System.Random rng = new System.Random(0);

        public static int seed { set { rng = new System.Random(value); } }
        public static float value { get { return (float)rng.NextDouble(); } }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f);
                return v.normalized;
            }
        }
    }

    public sealed class Debug
    {
        public static void Log(object message) { Engine.Print("[log] " + message); }
        public static void LogWarning(object message) { Engine.Print("[warning] " + message); }
        public static void LogError(object message) { Engine.Print("[error] " + message); }
        // The exception and the line it came from, without the whole stack.
        public static void LogException(Exception exception)
        {
            string where = (exception.StackTrace ?? "").Split('\n')[0].Trim();
            Engine.Print("[exception] " + exception.GetType().Name + ": " + exception.Message + (where != "" ? " (" + where + ")" : ""));
        }

        // Editor drawing: nothing in a player.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    // Editor drawing: the engine never calls it in a player.
    public sealed class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawMesh(Mesh mesh) { }
        public static void DrawWireMesh(Mesh mesh) { }
    }

    // Kept in a plain text file that the host names (key, type, value, tab-separated); in memory otherwise.
    public sealed class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        internal static void Load(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f.Length < 3) continue;
                string v = string.Join("\t", f.Skip(2));
                values[f[0]] = f[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : f[1] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once in this stub, whereas Unity writes PlayerPrefs
        /// to disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            values[key] = value;
            if (file == null) return;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    public class TextAsset : Object
    {
        internal string content = "";
        public string text { get { return content; } }
    }

    // Files under the Resources folders the host names; a texture is a blank image named after its file.
    public sealed class Resources
    {
        internal static readonly List<string> roots = new List<string>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void Clear() { roots.Clear(); loaded.Clear(); }

        /// <summary>
        /// This stub builds only TextAsset, AudioClip and texture types, or plain Object. Any other
        /// type, such as GameObject, gives null even when a file matches, whereas Unity loads
        /// prefabs and other asset types too.
        /// </summary>
        static Object Make(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset)) return new TextAsset { name = name, content = File.ReadAllText(file) };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Object)) return new Texture2D(1, 1) { name = name };
            return null;
        }

        static IEnumerable<string> Files(string path)
        {
            foreach (string root in roots)
            {
                string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
                if (!Directory.Exists(dir)) continue;
                foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && !f.EndsWith(".meta")) yield return f;
            }
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.Name;
            if (loaded.TryGetValue(key, out Object o) && o) return o;
            string file = Files(path).FirstOrDefault();
            o = file != null ? Make(file, systemTypeInstance) : null;
            if (o != null) loaded[key] = o;
            return o;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            foreach (string root in roots)
            {
                string dir = Path.Combine(root, path);
                if (!Directory.Exists(dir)) continue;
                foreach (string f in Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
                {
                    Object o = Load(path + "/" + Path.GetFileNameWithoutExtension(f), systemTypeInstance);
                    if (o != null) found.Add(o);
                }
            }
            Array array = Array.CreateInstance(systemTypeInstance, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }

        /// <summary>
        /// This stub only drops the asset from its cache, whereas Unity also frees the asset's
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var p in loaded.Where(p => p.Value == assetToUnload).ToList()) loaded.Remove(p.Key);
        }

        /// <summary>
        /// This stub returns an operation that is already done, whereas Unity unloads in the
        /// background and finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }
}
