/*
 * Switches a projector's _ShadowTex to a random different picture whenever the device has turned
 * more than angleBetweenChanges degrees since the last switch. With a gyroscope, the attitude is
 * compared. Without one, the rotation of additionalRotSphere is compared, plus the angle between
 * the stored and current acceleration. Each switch swings the projector along its vertical axis,
 * sets the texture when the swing ends and eases back to the starting rotation.
 */
using UnityEngine;
using System.Collections;
using talveria;

namespace talveria
{


  

    public class projectorShuffle : MonoBehaviour
    {
        public float angleBetweenChanges = 60f;
        public float durationTR = 0.7f;
        public float widthMovement = 3f;
        bool gyro = true;

        public Texture2D[] pics;
        Texture2D currentPic;
        Texture2D nextPic;
        public AnimationCurve speedMove;
        Material mat;
        Quaternion iniRot;
        Vector3 baseLookat;
        Vector3 up;
        
        void Start()
        {
            currentPic = pics[Random.Range(0, pics.Length)];
            mat = GetComponent<Projector>().material;

            iniRot = transform.rotation;
            baseLookat = transform.position + transform.forward;
            up = transform.up;

            // Enabled only where SystemInfo reports a gyroscope, so gyro becomes false on devices
            // without one.
            Input.gyro.enabled = SystemInfo.supportsGyroscope;
            if (!Input.gyro.enabled)
            {
                gyro = false;
            }
            //use the secondary object if no gyro available
            if (gyro)
            {
                lastRotation = Input.gyro.attitude;
            }  
            else 
            {
                lastRotation = additionalRotSphere.rotation;
                currentAcceleration = Input.acceleration;
            }

        }
        Quaternion lastRotation;//stores last rotation
        public Transform additionalRotSphere;
        Vector3 currentAcceleration;
        void Update()
        {
            
            if (gyro)
            {
                if (Quaternion.Angle(lastRotation, Input.gyro.attitude) > angleBetweenChanges)
                {
                    lastRotation = Input.gyro.attitude;

                    changePic();
                }
            }
            else
            {
                float disturbance = 0;
                // A stored acceleration near zero has no direction to measure an angle from, so it
                // counts as no disturbance.
                if (currentAcceleration.magnitude > 0.01)
                {
                    disturbance = Vector3.Angle(currentAcceleration,Input.acceleration);
                }
                else
                {
                    disturbance = 0;
                }

                //we're not using the accelerometer but the rotation instead to avoid accelerometers artefacts
                if (disturbance + Quaternion.Angle(lastRotation,additionalRotSphere.rotation) > angleBetweenChanges)
                {
                    lastRotation = additionalRotSphere.rotation;
                    currentAcceleration = Input.acceleration;
                    changePic();
                }

            }
        }

        void changePic()
        {
            // Restarting cuts off a swing in progress before its texture is set, so that pending
            // picture is dropped and currentPic stays as it was.
            StopAllCoroutines();

            nextPic = pics[Random.Range(0, pics.Length)];
            // Redraws until the pick differs from the current picture; with a single picture the
            // loop is skipped.
            while (nextPic == currentPic && pics.Length > 1)
            {
                nextPic = pics[Random.Range(0, pics.Length)];
            }
            StartCoroutine("swapPic");

        }

        IEnumerator swapPic()
        {
            
            float temp = Time.time;

            float t = 0f;
            while (Time.time - temp < durationTR)
            {
                t = speedMove.Evaluate((Time.time - temp) / durationTR);
                // % applies to t·width·2 first; with width 3 and t 0.75, 4.5 % 3 - 1.5 = 0, and
                // that result is scaled by the elapsed fraction.
                transform.LookAt(baseLookat + -Vector3.up * ((Time.time - temp) / durationTR) * (t * widthMovement * 2f % widthMovement - 0.5f * widthMovement), up);

                yield return null;
            }

            mat.SetTexture("_ShadowTex", nextPic);
            currentPic = nextPic;
            while (Quaternion.Angle(transform.rotation, iniRot) > 1f)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, iniRot, Time.deltaTime * 4f);
                yield return null;
            }
        }

    }
}
