/*
 * Draws a cord as a smooth vector shape through this transform's children and tracks how far its
 * two end objects are apart. Start picks a random wave phase and finds the rest length by walking
 * distance joints from cordEnd back to cordStart. FixedUpdate samples the endpoint distance every
 * physics step, and the extension and speed properties are read from those samples. LateUpdate
 * resizes the shape to one point per child and pushes each child position sideways by a fading
 * sine wobble before writing it in local space. Touch sets that wobble's amplitude, and each frame
 * it decays toward zero.
 */
using UnityEngine;
using System.Collections.Generic;
using VectorShapes;

namespace FenvaLix
{
    [ExecuteInEditMode]
    public class Cord : MonoBehaviour
    {
        private ShapeRenderer _shapeRenderer;

        public ShapeRenderer shapeRenderer
        {
            get
            {
                if (!_shapeRenderer) { _shapeRenderer = GetComponent<ShapeRenderer>(); }
                return _shapeRenderer;
            }
        }

        private Shape shape;
        public float width = 3f;

        List<Vector3> points = new List<Vector3>();

        public GameObject cordEnd;
        public GameObject cordStart;

        public float totalLength;
        public float frequency = 20;
        public float amplitude;
        public float waveStart = 0;
        public float waveEnd = 1;

        private float offset;

        internal float currentCordDistance;

        public float normalizedCordExtension
        {
            get
            {
                // A plain difference in world units, not divided by the rest length. For example,
                // rest length 2 and current distance 2.1 give 0.1, and a slack cord gives a
                // negative value.
                return currentCordDistance - totalLength;
            }
        }

        internal float prevCordDistance;

        public float cordLengthChangeSpeed
        {
            get
            {
                // Per-second rate from the last two FixedUpdate samples, so it only changes once
                // per physics step.
                return (currentCordDistance - prevCordDistance) / Time.fixedDeltaTime;
            }
        }

        void Start()
        {
            // Gives each cord its own wave phase so that several cords do not wobble in step.
            offset = UnityEngine.Random.Range(0, 2f * Mathf.PI);
            totalLength = CalculateTotalCordLength();
            // Starting at the rest length makes the extension read zero until the first
            // FixedUpdate.
            currentCordDistance = totalLength;
            shapeRenderer.cam = FenvaLix.Game.mainCamera;
        }

        void FixedUpdate()
        {
            // The old distance must be saved before it is overwritten, or the change speed would
            // always be zero.
            prevCordDistance = currentCordDistance;
            currentCordDistance = (cordStart.transform.position - cordEnd.transform.position).magnitude;
        }

        void OnDrawGizmos()
        {
            // Uses the first and last child as the ends. GetChild throws if the cord has no
            // children.
            Vector3 start = transform.GetChild(0).position;
            Vector3 end = transform.GetChild(transform.childCount - 1).position;

            DebugExtension.DrawPoint(Vector3.Lerp(start, end, waveStart), Color.magenta, 0.05f);
            DebugExtension.DrawPoint(Vector3.Lerp(start, end, waveEnd), Color.magenta, 0.05f);
        }

        void LateUpdate()
        {
            // The first shape is cached on the first frame, and one is created if the renderer has
            // none.
            if (shape == null)
            {
                if (shapeRenderer.shapes.Count == 0)
                {
                    shapeRenderer.shapes.Add(new Shape());
                }
                shape = shapeRenderer.shapes[0];
            }

            // These two loops make the point count equal the child count, so the indices below
            // match child indices.
            while (shape.GetPointCount() > transform.childCount)
            {
                shape.RemovePoint(shape.GetPointCount() - 1);
            }

            while (shape.GetPointCount() < transform.childCount)
            {
                shape.AddPoint(Vector3.zero);
            }

            points.Clear();

            for (int i = 0; i < transform.childCount; i++)
            {
                Vector3 pos = transform.GetChild(i).position;
                // The first point gets no offset, which keeps the cord's start anchored.
                if (i != 0)
                {
                    // Child index is scaled to 0..1, then remapped into the wave window. For
                    // example, with 5 children, i = 2 gives 0.5. InverseLerp clamps, so points
                    // outside the window get 0 or 1, where the sine envelope is zero.
                    float fraction = Mathf.InverseLerp(waveStart, waveEnd, Mathf.InverseLerp(0, transform.childCount - 1, i));
                    float curve = Mathf.Sin(fraction * Mathf.PI);
                    float amt = Mathf.Sin((Time.time + offset) * frequency + fraction * Mathf.PI);
                    var delta = transform.GetChild(i - 1).position - pos;
                    // Crossing with forward turns the segment into its perpendicular in the XY
                    // plane. Its length equals the segment length, so longer segments swing
                    // further.
                    var perp = Vector3.Cross(delta, Vector3.forward);
                    pos += amt * perp * curve * amplitude;
                }
                Vector3 localSpacePos = transform.InverseTransformPoint(pos);
                points.Add(localSpacePos);
            }

            // Frame-rate dependent fade. At 60 fps each frame removes about 8 percent of the
            // amplitude.
            amplitude = Mathf.Lerp(amplitude, 0, Time.deltaTime * 5f);

            // Width is scaled by screen height against 2048 pixels. For example, a 1024-pixel-high
            // screen with width 3 gives a stroke of 1.5.
            float scaledWidth = width * Screen.height / 2048f;
            for (int i = 0; i < points.Count; i++)
            {
                shape.SetPointType(i, ShapePointType.Smooth);
                shape.SetStrokeWidth(i, scaledWidth);
                shape.SetPosition(i, points[i]);
            }

            shape.bezierSubdivisions = FenvaLix.Game.lowQuality ? 3 : 6;
        }

        public float CalculateTotalCordLength()
        {
            float length = 0;
            // Adds each joint's maxDistance from cordEnd through its connected bodies. It stops
            // after reaching cordStart, or at an object with no joint.
            GameObject go = cordEnd;
            while (go != null)
            {
                VerletPhysics.VerletDistanceJoint link = go.GetComponent<VerletPhysics.VerletDistanceJoint>();
                if (!link)
                {
                    break;
                }

                length += link.maxDistance;
                go = link.connectedBody.gameObject;
                if (go == cordStart) { break; }
            }
            return length;
        }

        public int GetPointSide(Vector3 p)
        {
            Vector3 a = cordStart.transform.position;
            Vector3 b = cordEnd.transform.position;

            // Points above or below the vertical span of the two ends count as side 0.
            if (p.y > Mathf.Max(a.y, b.y) || p.y < Mathf.Min(a.y, b.y))
            {
                return 0;
            }

            // Cross product of the end-to-end line with the point. For example, a = (0,0), b =
            // (0,1) and p = (1,0.5) give 1. Mathf.Sign returns 1 for zero, so a point on the line
            // also gives 1.
            float signedArea = (p.x - a.x) * (b.y - a.y) - (p.y - a.y) * (b.x - a.x);
            return Mathf.RoundToInt(Mathf.Sign(signedArea));
        }

        public void Touch(float touchAmplitude)
        {
            this.amplitude = touchAmplitude;
        }
    }
}
