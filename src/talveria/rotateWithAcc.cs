/*
 * Tilts this object from its starting angles each frame by a low-pass filtered accelerometer
 * reading. Filtered x turns it about local Y and filtered y about local -X, each clamped so the
 * turn stays within ±100·strength degrees.
 */
using UnityEngine;
using talveria;

namespace talveria
{
    public class rotateWithAcc : MonoBehaviour
    {

        public float strength = 1f;

        Vector3 offsetGyro = Vector3.zero;
        Vector3 trueAttitude;
        Vector3 trueAttitude180;
        Vector3 fakeGyro;

      
        float AccelerometerUpdateInterval;
        //The greater the value of LowPassKernelWidthInSeconds, the slower the
        //filtered value will converge towards current input sample (and vice versa).
        float LowPassKernelWidthInSeconds;
        float LowPassFilterFactor;
        Vector3 lowPassValue;

        Vector3 baseRotation;
        void Start()
        {
            offsetGyro = Vector3.zero;
            AccelerometerUpdateInterval = 1.0f / 60.0f;
            LowPassKernelWidthInSeconds = 0.05f;
            // (1/60) / 0.05 = 1/3, so each frame the filtered x and y move a third of the way
            // toward the new sample, while z keeps its first value.
            LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
            
            //This next parameter is initialized to the first acceleromter sample.
            lowPassValue = Input.acceleration;
            baseRotation = transform.localEulerAngles;
        }

        // Update is called once per frame
        void Update()
        {
			Vector3 accelerometer = LowPassFilterAccelerometer();
			
			float AccX = accelerometer.x;
			float AccY = accelerometer.y;
			
			AccX = Mathf.Clamp(AccX, -1f, 1f);
			AccY = Mathf.Clamp(AccY, -1f, 1f);

            // Resetting to the base first makes each frame's rotation absolute rather than
            // cumulative; for example, filtered x 0.2 with strength 1 gives a 20 degree turn about
            // Y.
            transform.localEulerAngles = baseRotation;
            transform.Rotate(Vector3.up*AccX*100f*strength, Space.Self);
            transform.Rotate(-Vector3.right*AccY*100f*strength, Space.Self);

        }

        void ResetGyro()
        {
            offsetGyro = new Vector3(fakeGyro.x, fakeGyro.y, fakeGyro.z);
            Vector3 temp = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            temp.z = 0;
        }

        void FakeGyro()
        {
            // On iPhone the unbiased gyro rotation rate is copied; elsewhere the mouse position is
            // mapped to angles.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                fakeGyro.x = Input.gyro.rotationRateUnbiased.x;
                fakeGyro.y = Input.gyro.rotationRateUnbiased.y;
                fakeGyro.z = Input.gyro.rotationRateUnbiased.z;
            }
            else
            {
                float xMid = Screen.width / 2f;
                float yMid = Screen.height / 2f;

                // Switch r - l - r because of over 180
                if (Input.mousePosition.x >= xMid)
                    fakeGyro.y = ((Input.mousePosition.x - xMid) / xMid) * 180;

                // Mouse x right of the middle maps to 0–180 and left of it to 180–360, so three
                // quarters across gives 90 and one quarter gives 270; y is mapped the same way.
                if (Input.mousePosition.x < xMid)
                    fakeGyro.y = 180 + (Input.mousePosition.x / xMid) * 180;

                // Switch u - d - u because of over 180
                if (Input.mousePosition.y >= yMid)
                    fakeGyro.x = ((Input.mousePosition.y - yMid) / yMid) * 180;

                if (Input.mousePosition.y < yMid)
                    fakeGyro.x = 180 + (Input.mousePosition.y / yMid) * 180;
            }
        }

        /// <summary>
        /// Returns the same lowPassValue field it updates, so the filter state carries over between
        /// frames.
        /// </summary>
        Vector3 LowPassFilterAccelerometer()
        {
            lowPassValue.x = Mathf.Lerp(lowPassValue.x, Input.acceleration.x, LowPassFilterFactor);
            lowPassValue.y = Mathf.Lerp(lowPassValue.y, Input.acceleration.y, LowPassFilterFactor);

            return lowPassValue;
            
        }
    }

}
