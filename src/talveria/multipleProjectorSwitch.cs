/*
 * Cross-fades a set of child projectors through picsToShuffle when the mouse moves fast enough.
 * Start gives each child its own copy of the first child's material and leaves only the first one
 * lit. Update smooths the mouse velocity; above swipeSensitivity it loads the next picture into
 * the next projector and starts swap. swap fades the current projector out and the next one in
 * while swinging this transform along the swipe axis, then advances currentpic and eases the
 * rotation back.
 */
using UnityEngine;
using System.Collections;
using talveria;

namespace talveria
{


  

    public class multipleProjectorSwitch : MonoBehaviour
    {
        public float swipeSensitivity = 4f;
        private Vector2 smoothedMouseVel = new Vector2(0, 0);

        public float timeSwap = 1f;
        public float widthMovement = 3f;
        public Texture2D[] picsToShuffle;
        Transform[] projs;
        Material[] mats;
        Transform currentProj;
        int currentpic;
        bool switching;
        public AnimationCurve speedMove;
        Quaternion iniRot;
        Vector3 baseLookat;
        Vector3 up;
        Vector3 moveDirection = Vector3.up;
        
        void Start()
        {
            projs = new Transform[transform.childCount];
            mats = new Material[projs.Length];
            currentProj = projs[0];
            iniRot = transform.rotation;
            baseLookat = transform.position + transform.forward;
            up = transform.up;
            for (int i = 0; i < mats.Length; i++)
            {

                projs[i] = transform.GetChild(i);
                // With a copy per child, each projector carries its own _Color and _ShadowTex.
                mats[i] = new Material(projs[0].GetComponent<Projector>().material);
                projs[i].GetComponent<Projector>().material = mats[i];
                if (i != 0)
                {
                    mats[i].SetColor("_Color", Color.black);
                }
            }
            mats[0].SetTexture("_ShadowTex", picsToShuffle[0]);
        }

        void Update()
        {
            // Lerping by deltaTime*7 each frame damps brief jerks before the threshold test.
            smoothedMouseVel = Vector2.Lerp(smoothedMouseVel, new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")), Time.deltaTime*7f);
            Debug.Log("smoothed mouse sensitivity: " +smoothedMouseVel);

            if (smoothedMouseVel.magnitude > swipeSensitivity && !switching)
            {
                if (Mathf.Abs(smoothedMouseVel.x) > Mathf.Abs(smoothedMouseVel.y))
                {
                    // x / |x| is the sign, so a leftward swipe gives Vector3.right * -1.
                    moveDirection = Vector3.right * (smoothedMouseVel.x / Mathf.Abs(smoothedMouseVel.x));
                }
                else
                {
                    moveDirection = Vector3.up * (smoothedMouseVel.y / Mathf.Abs(smoothedMouseVel.y));
                }
                switching = true;
                // With 2 projectors and 5 pictures, currentpic 3 puts picture 4 on projector 0;
                // each index wraps on its own.
                mats[((currentpic+1) % mats.Length)].SetTexture("_ShadowTex", picsToShuffle[((currentpic+1) % picsToShuffle.Length)]);
                StopAllCoroutines();
                StartCoroutine("swap");
            }
           

            
        }

        IEnumerator swap()
        {
            
            float temp = Time.time;
            float disturbance = 1f;

            // With timeSwap 1, the fade lasts a random 0.8 to 1.2 s.
            float duration = timeSwap * Random.Range(1f - 0.2f * disturbance, 1f + 0.2f * disturbance);

            while (Time.time - temp < duration)
            {
                float t = (Time.time - temp) / duration;
                
                mats[((currentpic) % mats.Length)].SetColor("_Color", Color.Lerp(Color.white, Color.black, t));
                mats[((currentpic + 1) % mats.Length)].SetColor("_Color", Color.Lerp(Color.black, Color.white, t)); 
                t = speedMove.Evaluate((Time.time - temp) / duration);
                // * and % bind left to right, and the ±0.5·width terms cancel, so the offset is
                // (fraction·t·7·width) % width; with width 3, fraction 0.5 and t 0.5, that is 5.25
                // % 3 = 2.25.
                transform.LookAt(baseLookat + moveDirection * (0.5f * widthMovement + (Time.time - temp) / duration * (t * widthMovement * 7f) % widthMovement - 0.5f * widthMovement), up);

                yield return null;
            }
            mats[((currentpic) % mats.Length)].SetColor("_Color", Color.black);
                mats[((currentpic + 1) % mats.Length)].SetColor("_Color", Color.white);
            
            currentpic++;
            // This is cleared before the rotation eases back, so a new swipe can stop this
            // coroutine during the return.
            switching = false;
            while (Quaternion.Angle(transform.rotation, iniRot) > 1f)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, iniRot, Time.deltaTime * 4f);
                yield return null;
            }
        }

    }
}
