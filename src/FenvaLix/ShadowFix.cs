/*
 * Each frame, fades every listed SimpleShadow's alpha toward 0 while its position lies inside this
 * object's Collider2D, and toward 1 otherwise. forceActive holds the target at 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix
{
    public class ShadowFix : MonoBehaviour
    {
        public List<SimpleShadow> shadows;
        Collider2D _c;

        public Collider2D c
        {
            get
            {
                if (!_c)
                    _c = GetComponent<Collider2D>();
                return _c;
            }
        }

        public bool forceActive;

        void OnDisable()
        {
        }
        
        void Update()
        {
            // Walks backwards so RemoveAt cannot skip entries. A null entry is removed and ends
            // that frame's pass.
            for (int i = shadows.Count - 1; i >= 0; i--)
            {
                if(shadows[i] == null)
                {
                    shadows.RemoveAt(i);
                    return;
                }
                var alpha = c.OverlapPoint(shadows[i].transform.position) ? 0 : 1;
                if (forceActive)
                    alpha = 1;

                // Easing factor deltaTime × 10: at 60 fps each frame covers about a sixth of the
                // remaining gap.
                shadows[i].alpha = Mathf.Lerp(shadows[i].alpha, alpha, Time.deltaTime * 10);
            }
        }
    }
}
