/*
 * Places an object on the ground below it. Reorient samples the Ground layer under the object and
 * can randomize its local rotation within per-axis ranges. It can then move the object to the hit
 * point and turn it so its up matches the surface normal. Start runs it once when reorientOnStart
 * is set.
 */
using UnityEngine;

namespace Neighbor {
    public class CraterPositioner : MonoBehaviour {
        public bool snapToSurface = true;
        public bool alignToSurface;
        public bool randomizeRotation;
        public Vector2 randomRotationX = Vector2.zero;
        public Vector2 randomRotationY = new Vector2(-180f, 180f);
        public Vector2 randomRotationZ = Vector2.zero;
        public bool reorientOnStart;

        public void Start() {
            if(reorientOnStart) {
                Reorient();
            }
        }

        public void Reorient() {
            // The ground is sampled at the starting position, before any rotation or move.
            RaycastHit hit = PointOnGround(transform.position);

            if(randomizeRotation) {
                // Each axis takes a uniform value between its range's two ends. With the defaults
                // only Y varies, over -180 to 180 degrees.
                transform.localEulerAngles = new Vector3(
                    Mathf.Lerp(randomRotationX.x, randomRotationX.y, Random.value),
                    Mathf.Lerp(randomRotationY.x, randomRotationY.y, Random.value),
                    Mathf.Lerp(randomRotationZ.x, randomRotationZ.y, Random.value)
                );
            }

            if(snapToSurface) {
                transform.position = hit.point;
            }

            if(alignToSurface) {
                transform.rotation = Quaternion.LookRotation(GeometryUtils.Orthogonal(transform.forward, hit.normal), hit.normal);
            }
        }

        public static RaycastHit PointOnGround(Vector3 p) {
            RaycastHit hit;
            // Starts 10 units above p so ground slightly above the object is still found, and
            // tests only the Ground layer.
            bool success = Physics.Raycast(p + Vector3.up * 10f, -Vector3.up, out hit, float.PositiveInfinity, 1 << LayerNames.Ground);
            if(success) {
                return hit;
            }

            // On a miss the point stays at p with a world-up normal, so snapping leaves the object
            // where it is.
            hit = new RaycastHit();
            hit.point = p;
            hit.normal = Vector3.up;
            return hit;
        }
    }
}
