/*
 * Sets a named AllTheThings flag to valueOnEnter when targetObject enters and to the opposite
 * value when it leaves.
 */
using UnityEngine;

namespace Neighbor
{
    public class TriggerFlag : MonoBehaviour
    {
        public GameObject targetObject;
        public string flagName;
        public bool valueOnEnter = true;

        void OnTriggerEnter(Collider other)
        {
            // Compares the collider's own GameObject, so a collider on a child of targetObject
            // does not match.
            if (other.gameObject == targetObject)
            {
                AllTheThings.main.flags[flagName] = valueOnEnter;
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.gameObject == targetObject)
            {
                AllTheThings.main.flags[flagName] = !valueOnEnter;
            }
        }
    }
}
