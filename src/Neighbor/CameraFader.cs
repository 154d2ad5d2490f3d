using System.Collections;
using UnityEngine;

namespace Neighbor 
{
    // useful for cutting between scenes viewed
    // through the same camera
    // 
    // this is a pretty nasty way to do it, 
    // but still better than NOT having control
    // over something like this
    public class CameraFader : MonoBehaviour
    {
        [HideInInspector]
        public float alpha;
        public Texture2D blackTexture;

        // Start is called before the first frame update
        void Start()
        {

        }

        void OnGUI()
        {
            GUI.color = new Color(0, 0, 0, alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
        }

        public IEnumerator FadeIn(float duration)
        {
            alpha = 1;
            float timePassed = 0;

            while (timePassed < duration)
            {
                timePassed += Time.deltaTime;
                alpha = 1 - timePassed / duration;
                yield return null;
            }
            alpha = 0;
            yield return null;
        }

        public IEnumerator FadeOut(float duration)
        {
            alpha = 1;
            yield return null;
        }
    }
}
