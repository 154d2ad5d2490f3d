using UnityEngine;

namespace Neighbor 
{
    // when applied to a game object, clone the destination 
    // camera.  "clone" is an overstatement, as it only clones
    // the things you want it to
    // 
    // generally, you want to use this to ensure a faithful 
    // emulation of the original camera to start with
    // 
    // it requires a reference to the primary (main) camera, and
    // provides an opt-in behavior to clone the other traits of
    // *this* camera for the rest of the game play / development
    public class CameraClone : MonoBehaviour
    {
        public Camera target;

        // quick controls over what's going to copied / cloned
        public bool clearFlags;
        public bool cullingMask;
        public bool projection;
        public bool clippingPlanes;
        public bool viewportRect;

        public void LateUpdate()
        {
            if(clearFlags)
            {
                GetComponent<Camera>().clearFlags = target.clearFlags;
            }

            if(cullingMask)
            {
                GetComponent<Camera>().cullingMask = target.cullingMask;
            }

            if (projection)
            {
                GetComponent<Camera>().fieldOfView = target.fieldOfView;
                GetComponent<Camera>().orthographic = target.orthographic;
                GetComponent<Camera>().orthographicSize = target.orthographicSize;
            }

            if (clippingPlanes)
            {
                GetComponent<Camera>().nearClipPlane = target.nearClipPlane;
                GetComponent<Camera>().farClipPlane = target.farClipPlane;
            }

            if (viewportRect)
            {
                GetComponent<Camera>().rect = target.rect;
            }
        }
    }
}
