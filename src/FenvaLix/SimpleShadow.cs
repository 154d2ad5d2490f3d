/*
 * Positions and fades a shadow sprite each frame by projecting a source point onto a shadow
 * target. UpdatePos runs on enable, on start and in every LateUpdate, so the source has already
 * moved for the frame. It calls UpdateShadowPoint, which finds the ShadowSettings and ShadowTarget
 * through ShadowUtils once and caches them. It then projects the source position plus
 * sourceOffset. The renderer is shown only when that projection succeeds and the source is active.
 * The sprite's alpha is scaled by how far the source sits above or below the target along the
 * target's local y axis.
 */
using UnityEngine;

namespace FenvaLix
{

    public class SimpleShadow : MonoBehaviour {

        public SpriteRenderer spriteRenderer
        {
            get
            {
                if (!_spriteRenderer)
                {
                    _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
                }
                return _spriteRenderer;
            }
        }

        private new Renderer renderer
        {
            get
            {
                if (!_renderer)
                {
                    _renderer = GetComponentInChildren<Renderer>();
                }
                return _renderer;
            }
        }

        public Transform source;
        public ShadowTarget shadowTarget;
        public float shadowZOffset = 0f;

        public float fade = 0f;
        public float fadeNegative = 0f;

        /// <summary>
        /// When set, Start stores the transform's distance from the projected point in offset, and
        /// UpdatePos adds it on every later call.
        /// </summary>
        public bool autoStartOffset;
        public Vector3 sourceOffset;

        public float alpha;

        private Vector3 sourcePoint;
        private Vector3 shadowPoint;
        private ShadowSettings shadowSettings;

        private Vector3 offset;

        private SpriteRenderer _spriteRenderer;
        private Renderer _renderer;

        private void OnEnable()
        {
            UpdatePos();
        }

        private void Start()
        {
            UpdatePos();
            if (autoStartOffset)
            {
                offset = transform.position - shadowPoint;
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;

            if (source)
            {
                Gizmos.DrawLine(sourcePoint, shadowPoint);
            }
        }

        private void LateUpdate()
        {
            UpdatePos();
        }

        void UpdatePos()
        {
            var ret = UpdateShadowPoint();

            // Hidden when no source, settings or target was found, or when the source object is
            // inactive in the hierarchy.
            renderer.enabled = ret && source && source.gameObject.activeInHierarchy;
            if (!shadowTarget) return;

            // Written even when the projection failed; shadowPoint then keeps its last projected
            // value.
            transform.position = shadowPoint - sourceOffset + offset;
            transform.rotation = shadowTarget.transform.rotation;

            if (spriteRenderer)
            {
                var c = spriteRenderer.color;
                c.a = alpha;

                // Source height in the target's local space: positive above the target, negative
                // below.
                var height = shadowTarget.transform.InverseTransformPoint(sourcePoint).y;

                if (height > 0)
                {
                    if (fade > 0)
                    {
                        // InverseLerp(fade, 0, height) is 1 at height 0 and 0 at height fade or
                        // more; with fade 2 and height 0.5 it gives (0.5-2)/(0-2) = 0.75.
                        c.a *= Mathf.InverseLerp(fade, 0, height);
                    }
                }
                else
                {
                    if (fadeNegative > 0)
                    {
                        // Mirrors the case above for sources below the target: fadeNegative 2 and
                        // height -1 give (-1+2)/(0+2) = 0.5.
                        c.a *= Mathf.InverseLerp(-fadeNegative, 0, height);
                    }
                }

                spriteRenderer.color = c;
            }
        }

        bool UpdateShadowPoint()
        {
            if (!source)
            {
                return false;
            }

            // A failed lookup is not cached, so it is tried again on the next call.
            if (!shadowSettings)
            {
                shadowSettings = ShadowUtils.FindShadowSettings(gameObject);
                if (!shadowSettings)
                {
                    return false;
                }
            }

            if (!shadowTarget)
            {
                shadowTarget = ShadowUtils.FindShadowTarget(gameObject);
                if (!shadowTarget)
                {
                    return false;
                }
            }

            sourcePoint = source.transform.position + sourceOffset;
            shadowPoint = ShadowUtils.GetProjectedPoint(sourcePoint, shadowSettings, shadowTarget, shadowZOffset);

            return true;
        }
    }
}
