using UnityEngine;

namespace Neighbor
{
    /// <summary>
    /// Provides some utility methods for accessing a camera rendering
    /// objects mentioned in the TDB.
    /// </summary>
    public class NeighborCamera : MonoBehaviour
    {
        public enum ScreenFormat { Portrait, Landscape };
        public static ScreenFormat screenFormat = ScreenFormat.Landscape;
        private static Camera _main;
        public static Camera main
        {
            get
            {
                if (_main == null)
                {
                    var cameras = FindObjectsOfType(typeof(NeighborCamera)) as NeighborCamera[];
                    if (cameras.Length == 0)
                    {
                        throw new System.Exception("Missing NeighborCamera in scene.");
                    }
                    _main = cameras[0].gameObject.GetComponent<Camera>();
                }

                return _main;
            }
        }

        private void Awake()
        {
            // little placeholder to wire the camera to the main property
            if (_main == null)
            {
                _main = GetComponent<Camera>();
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (_main.pixelWidth > _main.pixelHeight)
            {
                screenFormat = ScreenFormat.Landscape;
            }
            else
            {
                screenFormat = ScreenFormat.Portrait;
            }
        }
    }
}
