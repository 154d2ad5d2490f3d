/*
 * Writes an inverted flag and a stencil layer value into this object's renderer through a material
 * property block every LateUpdate, in edit mode too. Disabling the component resets the renderer
 * to an empty block, so the material's own values apply again.
 */
using UnityEngine;

namespace FenvaLix
{
    [ExecuteInEditMode]
    public class StencilMaskSettings : MonoBehaviour {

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

        public bool not = false;
        public bool inverted = false;
        public StencilLayer layer;

        void OnDisable()
        {
            renderer.SetPropertyBlock(new MaterialPropertyBlock());
        }

        MaterialPropertyBlock p;

        void LateUpdate ()
        {
            if (p == null)
            {
                p = new MaterialPropertyBlock();
            }

            // Clearing and then reading back reuses one block and keeps properties that other
            // components set on the same renderer.
            p.Clear();
            renderer.GetPropertyBlock(p);

            p.SetFloat("_Inverted", inverted ? 1 : 0);
            // With not set, the layer value is bitwise complemented; for example layer 4 becomes
            // -5.
            p.SetFloat("_StencilLayer", not ? ~(int)layer : (int)layer);

            renderer.SetPropertyBlock(p);
        }
    }
}
