/*
 * Passes another sprite to this renderer's shader as a mask through a material property block
 * every LateUpdate, in edit mode too. The block carries the mask texture, a scale from world units
 * to its UVs, the inverse of the mask object's world transform, and an inverted flag. In edit
 * mode, disabling the component clears the block.
 */
using UnityEngine;

namespace FenvaLix
{
    [ExecuteInEditMode]
    public class SpriteMask : MonoBehaviour {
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

        MaterialPropertyBlock materialPropertyBlock {        
            get
            {
                if (_materialPropertyBlock == null)
                {
                    _materialPropertyBlock = new MaterialPropertyBlock();
                }
                return _materialPropertyBlock;
            }
        }

        MaterialPropertyBlock _materialPropertyBlock;

        public SpriteRenderer maskSource;
        public bool inverted;

        void OnDisable()
        {
            if (!Application.isPlaying)
            {
              materialPropertyBlock.Clear();
              renderer.SetPropertyBlock(materialPropertyBlock);
            }
        }

        void Update () {
        }

        void LateUpdate() {
            // Clearing and then reading back keeps properties that other components set on this
            // renderer.
            materialPropertyBlock.Clear();

            renderer.GetPropertyBlock(materialPropertyBlock);

            // Without a mask source or sprite, no mask properties are set this frame.
            if (maskSource && maskSource.sprite) {
                materialPropertyBlock.SetTexture (
                    "_MaskTex", maskSource.sprite.texture);
                // pixelsPerUnit divided by the texture size turns world units into UV units; 100
                // ppu on a 200x100 texture gives 0.5 and 1 per unit.
                materialPropertyBlock.SetVector (
                    "_MaskTex_ST", new Vector4 (
                        maskSource.sprite.pixelsPerUnit / maskSource.sprite.texture.width,
                        maskSource.sprite.pixelsPerUnit / maskSource.sprite.texture.height,
                        0, 
                        0));
                // The inverse of position, rotation and lossy scale maps world points into the
                // mask sprite's local space.
                materialPropertyBlock.SetMatrix (
                    "_MaskTransformInverse", Matrix4x4.TRS (
                        maskSource.transform.position,
                        maskSource.transform.rotation,
                        maskSource.transform.lossyScale).inverse);
                materialPropertyBlock.SetFloat ("_MaskInverted", inverted ? 1 : 0);
            }

            renderer.SetPropertyBlock(materialPropertyBlock);
        }
    }
}
