// Plain stand-in of the engine's rendering types: data holders only (nothing is drawn), and IMGUI's GUI
// calls, whose labels StandIn.Screen reports.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, RGHalf = 13 }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D tex;
        internal float ppu = 100;
        public Texture2D texture { get { return tex; } }
        public float pixelsPerUnit { get { return ppu; } }
    }

    public sealed class Shader : Object
    {
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static void SetGlobalColor(string propertyName, Color color) { globals[propertyName] = color; }
        public static void SetGlobalFloat(string propertyName, float value) { globals[propertyName] = value; }
        public static void SetGlobalVector(string propertyName, Vector4 vec) { globals[propertyName] = vec; }
        public static void SetGlobalTexture(string propertyName, Texture tex) { globals[propertyName] = tex; }
        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { globals[propertyName] = mat; }
    }

    // One bag of named properties; reads give back what was written.
    public class Material : Object
    {
        internal Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Material source)
        {
            name = source.name;
            props = new Dictionary<string, object>(source.props);
        }

        internal Material() { }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset
        {
            get { return props.TryGetValue("_MainTex_Offset", out object v) ? (Vector2)v : Vector2.zero; }
            set { props["_MainTex_Offset"] = value; }
        }

        public Color GetColor(string propertyName) { return props.TryGetValue(propertyName, out object v) ? (Color)v : Color.white; }
        public Texture GetTexture(string propertyName) { return props.TryGetValue(propertyName, out object v) ? (Texture)v : null; }
        public float GetFloat(string propertyName) { return props.TryGetValue(propertyName, out object v) ? (float)v : 0; }
        public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced;

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = false; }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // The first use gives this renderer its own copies of the materials, as the engine does.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { materials = new[] { value }; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int vertexCount { get { return vertices.Length; } }
        public void MarkDynamic() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    // IMGUI: called from OnGUI; labels are kept for StandIn.Screen until the next frame's OnGUI.
    public class GUI
    {
        internal static readonly List<(Rect rect, string text, Color color)> labels = new List<(Rect, string, Color)>();

        internal static void BeginFrame() { labels.Clear(); }

        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { labels.Add((position, text, color)); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
    }
}
