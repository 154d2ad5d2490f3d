/*
 * Defines a rectangular hit area in screen-layer space: min and max corners relative to the
 * object's position, scaled by its local scale, tested by ScreenManager.Raycast. It registers with
 * ScreenManager on Awake, marks the active list dirty on enable or disable, and sorts by world z
 * so lower-z triggers are tested first.
 */
using System;

using UnityEngine;

namespace Neighbor
{
    public class ScreenTrigger : MonoBehaviour, IComparable<ScreenTrigger>
    {
        public bool compensateForAspectRatio;

        public Vector2 min = -Vector2.one;
        public Vector2 max = Vector2.one;

        public Vector2 AdjustedMin
        {
            get
            {
                if (compensateForAspectRatio)
                {
                    // Divides x by the camera aspect; e.g. min.x of -1 at aspect 2 becomes -0.5.
                    return new Vector2(min.x * (1.0f / NeighborCamera.main.aspect), min.y);
                }
                else
                {
                    return min;
                }
            }
        }

        public Vector2 AdjustedMax
        {
            get
            {
                if (compensateForAspectRatio)
                {
                    return new Vector2(max.x * (1.0f / NeighborCamera.main.aspect), max.y);
                }
                else
                {
                    return max;
                }
            }
        }

        public void Awake()
        {
            ScreenManager.main.RegisterTrigger(this);
        }

        public void OnEnable()
        {
            ScreenManager.main.markUpdateTriggers = true;
        }

        public void OnDisable()
        {
            ScreenManager.main.markUpdateTriggers = true;
        }

        public void OnDestroy()
        {
            ScreenManager.main.UnregisterTrigger(this);
        }

        // Closer = lower in sort
        public int CompareTo(ScreenTrigger other)
        {
            float depth = transform.position.z;
            float otherDepth = other.transform.position.z;

            // Equal depths compare as 0, and List.Sort is not stable, so the order among triggers
            // at the same z is not fixed.
            return depth.CompareTo(otherDepth);
        }

        /// <summary>
        /// Only p.x and p.y are tested, with edges counted inside. E.g. position (0.5, 0.5), scale
        /// (0.1, 0.1) and corners ±1 give a box from 0.4 to 0.6 on each axis.
        /// </summary>
        public bool Intersects(Vector3 p, Camera cam = null)
        {
            Vector2 scale = transform.localScale;
            Vector2 position = transform.position;

            Vector2 min, max;

            min = position + Maths.PointwiseProduct(AdjustedMin, scale);
            max = position + Maths.PointwiseProduct(AdjustedMax, scale);

            if (p.x < min.x || p.x > max.x ||
                p.y < min.y || p.y > max.y)
            {
                return false;
            }

            return true;
        }
    }
}
