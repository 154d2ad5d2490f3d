/*
 * Sets the transform's x scale every frame to the inverse of the main camera aspect, e.g. 0.5625
 * at 16:9.
 */
using UnityEngine;

namespace Neighbor
{
    public class ScreenAspect : MonoBehaviour
    {
        public void Update()
        {
            float aspect = 1.0f / NeighborCamera.main.aspect;

            transform.localScale = new Vector3(aspect, 1, 1);
        }
    }
}
