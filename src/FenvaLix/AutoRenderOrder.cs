/*
 * Sets the renderer's sorting order from the object's height relative to the main camera, so lower
 * objects get higher orders and draw on top. The order is computed once in Start, and again every
 * frame if keepUpdated is set.
 */
using UnityEngine;

namespace FenvaLix
{
    public class AutoRenderOrder : MonoBehaviour {
        public new Renderer renderer
        {
            get
            {
                if (!_renderer)
                {
                    _renderer = GetComponent<Renderer>();
                }
                return _renderer;
            }
        }

        private Renderer _renderer;
        private Camera cam;

        public bool keepUpdated;

        void Start ()
        {
            cam = Game.mainCamera;
            UpdateOrder();
        }

        void Update()
        {
            if (keepUpdated)
            {
                UpdateOrder();
            }
        }

        void UpdateOrder()
        {
            // Each world unit is 1000 order steps. An object 0.5 below the camera gets 500 and one
            // 0.5 above gets -500. The int cast truncates toward zero.
            renderer.sortingOrder = -(int)((transform.position.y - cam.transform.position.y) * 1000);
        }
    }
}
