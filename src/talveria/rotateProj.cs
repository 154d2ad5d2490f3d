/*
 * Rolls this object to an absolute Z angle, then re-aims its first child along its own forward
 * with world up, which keeps the child's heading but turns its up toward world up.
 */
using UnityEngine;
using talveria;

namespace talveria
{
    public class rotateProj : MonoBehaviour
    {
        Transform child;
        Vector3 baseEuler;

        void Awake()
        {
            child = transform.GetChild(0);
            baseEuler = transform.localEulerAngles;
        }

        public void rotToAngle(float angle)
        {
            
            transform.localEulerAngles = new Vector3(baseEuler.x, baseEuler.y, angle);
            child.LookAt(child.position + child.forward, Vector3.up);

        }
    }
}
