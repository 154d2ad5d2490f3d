// Plain stand-in of the engine's Camera: the projection (perspective or orthographic, viewport rect,
// aspect from the screen) and the conversions between world, viewport and screen. Nothing is drawn.
using System;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public sealed class Camera : Behaviour
    {
        float? fixedAspect;

        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                return World.Find(typeof(Camera)).Cast<Camera>()
                    .FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));
            }
        }

        // Set only while a camera renders (never, in this stand-in: nothing is drawn).
        public static Camera current { get; internal set; }

        public int pixelWidth { get { return Math.Max(1, (int)Math.Round(rect.width * (targetTexture != null ? targetTexture.width : Screen.width))); } }
        public int pixelHeight { get { return Math.Max(1, (int)Math.Round(rect.height * (targetTexture != null ? targetTexture.height : Screen.height))); } }

        public float aspect
        {
            get { return fixedAspect ?? (float)pixelWidth / pixelHeight; }
            set { fixedAspect = value; }
        }

        /// <summary>
        /// Does nothing in this stub, so the camera keeps no replacement shader. In Unity the
        /// camera then renders with the given shader in place of each object's own, picked by the
        /// replacement tag.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) { }

        // Half the height of the view at the given distance in front of the camera.
        float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2 * h * aspect), 0.5f + local.y / (2 * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width, ht = targetTexture != null ? targetTexture.height : Screen.height;
            return new Vector3(rect.x * w + position.x * pixelWidth, rect.y * ht + position.y * pixelHeight, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width, ht = targetTexture != null ? targetTexture.height : Screen.height;
            return new Vector3((position.x - rect.x * w) / pixelWidth, (position.y - rect.y * ht) / pixelHeight, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // The usual right-handed clip matrices, camera looking down -z.
        public Matrix4x4 projectionMatrix
        {
            // This stub has only a getter, which rebuilds the matrix from the fields on every
            // read. In Unity a script can also assign a custom projection matrix to the camera,
            // and this stub has no way to hold one.
            get
            {
                float n = nearClipPlane, f = farClipPlane;
                Matrix4x4 m = new Matrix4x4();
                if (orthographic)
                {
                    m.m00 = 1 / (orthographicSize * aspect);
                    m.m11 = 1 / orthographicSize;
                    m.m22 = -2 / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1;
                }
                else
                {
                    float c = 1 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
                    m.m00 = c / aspect;
                    m.m11 = c;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2 * f * n / (f - n);
                    m.m32 = -1;
                }
                return m;
            }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.identity;
                flip.m22 = -1;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }
    }
}
