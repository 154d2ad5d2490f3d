// Plain stand-in of the engine's rendering types: data holders only (nothing is drawn), and IMGUI's GUI
// calls, whose labels StandIn.Screen reports.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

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
        /// <summary>
        /// depth and format are ignored and Release does nothing in this stub, whereas Unity
        /// allocates and frees GPU memory for a render texture.
        /// </summary>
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
        public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        Material[] shared = new Material[0];
        [NonSerialized] List<Material> own = new List<Material>();
        [NonSerialized] Dictionary<string, object> block = new Dictionary<string, object>();

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.values.Clear();
            foreach (var p in block) dest.values[p.Key] = p.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = new Dictionary<string, object>(properties.values); }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // Use gives this renderer its own copy of each material it did not make, as the engine does.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                    if (shared[i] != null && !own.Contains(shared[i]))
                    {
                        shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                        own.Add(shared[i]);
                    }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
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

    // 3D text: the renderer beside it draws it.
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }

    // Vertices with their colours and uv channels, and a triangle list per submesh.
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        readonly List<int[]> submeshes = new List<int[]> { new int[0] };
        internal readonly Dictionary<int, object> uvChannels = new Dictionary<int, object>();
        internal Color[] colorArray = new Color[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public int vertexCount { get { return verts.Length; } }

        public int subMeshCount
        {
            get { return submeshes.Count; }
            set
            {
                while (submeshes.Count < value) submeshes.Add(new int[0]);
                if (submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value);
            }
        }

        public void Clear()
        {
            verts = new Vector3[0];
            colorArray = new Color[0];
            uvChannels.Clear();
            submeshes.Clear();
            submeshes.Add(new int[0]);
        }

        public void MarkDynamic() { }
        public void SetVertices(List<Vector3> inVertices) { verts = inVertices.ToArray(); }
        public void SetColors(List<Color> inColors) { colorArray = inColors.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) { uvChannels[channel] = uvs.ToArray(); }
        public void SetUVs(int channel, List<Vector3> uvs) { uvChannels[channel] = uvs.ToArray(); }
        public void SetUVs(int channel, List<Vector4> uvs) { uvChannels[channel] = uvs.ToArray(); }

        /// <summary>
        /// In this stub an index past the last submesh grows subMeshCount. Unity refuses it with an
        /// error, so callers there must set subMeshCount first.
        /// </summary>
        public void SetTriangles(List<int> triangles, int submesh)
        {
            if (submesh >= submeshes.Count) subMeshCount = submesh + 1;
            submeshes[submesh] = triangles.ToArray();
        }

        public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
    }

    // Named shader values for one renderer, on top of its materials.
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Clear() { values.Clear(); }
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { values[name] = value; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
    }

    public sealed class MeshFilter : Component
    {
        /// <summary>
        /// In this stub mesh and sharedMesh are the same object, whereas Unity's mesh getter gives
        /// the filter its own copy of a shared mesh on first use.
        /// </summary>
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    // Throws its material's texture onto the scene; nothing is drawn here.
    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    // A terrain tile: placed by its transform, never drawn here.
    public sealed class Terrain : Behaviour { }

    public sealed class RenderSettings : Object
    {
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; } = 1;
        public static float reflectionIntensity { get; set; } = 1;
        public static bool fog { get; set; }
        public static Material skybox { get; set; }
    }

    // IMGUI: called from OnGUI; labels are kept for StandIn.Screen until the next frame's OnGUI.
    public class GUI
    {
        internal static readonly List<(Rect rect, string text, Color color)> labels = new List<(Rect, string, Color)>();

        internal static void BeginFrame() { labels.Clear(); }

        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { labels.Add((position, text, color)); }
        /// <summary>
        /// Nothing is drawn or recorded here, unlike Label, whereas Unity draws the texture.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
        /// <summary>
        /// With no input here, the slider and the toggle give back the value passed in, whereas
        /// Unity returns the value the user changed it to.
        /// </summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
    }

    // IMGUI layout: labels stack down their area, a line each.
    public class GUILayout
    {
        static Rect area;
        static int lines;

        public static void BeginArea(Rect screenRect) { area = screenRect; lines = 0; }
        public static void EndArea() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        /// <summary>
        /// Each line is a fixed 20 pixels high in this stub, whereas Unity's layout sizes each line
        /// from its style and content.
        /// </summary>
        public static void Label(string text) { GUI.Label(new Rect(area.x, area.y + 20 * lines++, area.width, 20), text); }
    }

    public sealed class Font : Object { }

    // Low-level graphics: the projection as the device takes it is the camera's own here.
    public sealed class GL
    {
        /// <summary>
        /// renderIntoTexture is ignored and the matrix comes back unchanged, whereas Unity adjusts
        /// it to the graphics API's clip-space conventions.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    // Legacy screen text, placed by its transform's x and y in viewport units.
    public sealed class GUIText : Behaviour
    {
        public string text { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
    }

    // Legacy: lets a camera draw GUITexts; data only here.
    public sealed class GUILayer : Behaviour { }

    public sealed class Light : Behaviour
    {
        public float range { get; set; } = 10;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
    }
}
