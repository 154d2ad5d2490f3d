/*
 * Turns the object from its starting angles by angle on Y and by twice that on X, so 10 gives +20
 * on X and +10 on Y.
 */
using UnityEngine;
using talveria;

namespace talveria
{
    public class rotateObj : MonoBehaviour
    {
        Vector3 baseAngle;

        void Start()
        {
            baseAngle = transform.localEulerAngles;
        }

        public void rotAngle(float angle)
        {
            transform.localEulerAngles = new Vector3(baseAngle.x + 2f * angle, baseAngle.y + angle, baseAngle.z);
        }
    }
}
