/*
 * Controls the water's reflection camera on two separate switches. The graphics reflections
 * setting activates or deactivates the camera's GameObject, applied at Start and on every
 * "reflections-changed" event. Separately, the camera component is enabled only while this
 * renderer is visible to some camera.
 */
using UnityEngine;

namespace Neighbor {
    public class CraterWater : MonoBehaviour {
        public Camera reflectionCamera;

        public void Start() {
            EventManager.AddEventListener("reflections-changed", OnReflectionsChange);
            OnReflectionsChange();
        }

        public void OnBecameVisible() {
            if(reflectionCamera) {
                reflectionCamera.enabled = true;
            }
        }

        public void OnBecameInvisible() {
            if(reflectionCamera) {
                reflectionCamera.enabled = false;
            }
        }

        public void OnReflectionsChange() {
            if(GraphicsManager.main.reflections) {
                reflectionCamera.gameObject.SetActive(true);
            } else {
                reflectionCamera.gameObject.SetActive(false);
            }
        }
    }
}
