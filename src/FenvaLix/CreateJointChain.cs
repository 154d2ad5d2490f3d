/*
 * At Awake, fills the gap between element and endElement with elementCount clones of element. Each
 * clone's distance joint points to the one before it, and endElement is finally linked to the last
 * clone. This gives a chain element, clones, endElement with equal, fixed spacing and the given
 * mass shared among the clones.
 */
using UnityEngine;

namespace FenvaLix
{
    public class CreateJointChain : MonoBehaviour
    {
        public VerletPhysics.VerletBody element;
        public VerletPhysics.VerletBody endElement;
        public int elementCount;
        public bool createOnAwake = true;

        public float mass = 1f;

        void Awake()
        {
            if (!createOnAwake) { return; }

            var prevElement = element.GetComponent<VerletPhysics.VerletBody>();

            // Spacing splits the straight distance into elementCount + 1 segments. For example,
            // distance 3 with 2 elements gives 1.
            float distBetween = Vector3.Distance(element.transform.position, endElement.transform.position) / (elementCount + 1);
            // Minimum equals maximum, so each joint holds an exact length.
            float minDist = distBetween;

            // With zero elements no clone is made and this value is never used.
            float m = mass / (float)elementCount;

            for (int i = 0; i < elementCount; i++)
            {
                // Fraction (i+1)/(count+1). For 2 elements this gives 1/3 and 2/3.
                float frac = Mathf.InverseLerp(0, elementCount + 1, i + 1);
                var spawnPos = Vector3.Lerp(element.transform.position, endElement.transform.position, frac);

                // Each clone spawns one spacing below the straight line, so the chain starts
                // sagging.
                spawnPos += Vector3.down * distBetween;

                // The clone copies element's joint, which is then pointed at the previous link.
                var newElement = Instantiate(element.gameObject, spawnPos, Quaternion.identity);
                newElement.transform.parent = transform;
                // Placed right after the previous link so the siblings follow chain order.
                newElement.transform.SetSiblingIndex(prevElement.transform.GetSiblingIndex() + 1);
                newElement.GetComponent<VerletPhysics.VerletDistanceJoint>().connectedBody = prevElement;
                newElement.GetComponent<VerletPhysics.VerletDistanceJoint>().maxDistance = distBetween;
                newElement.GetComponent<VerletPhysics.VerletDistanceJoint>().minDistance = minDist;

                newElement.GetComponent<VerletPhysics.VerletBody>().mass = m;

                prevElement = newElement.GetComponent<VerletPhysics.VerletBody>();
            }

            // With zero elements, prevElement is still element, so endElement links straight to
            // it.
            endElement.GetComponent<VerletPhysics.VerletDistanceJoint>().connectedBody = prevElement;
            endElement.GetComponent<VerletPhysics.VerletDistanceJoint>().maxDistance = distBetween;
            endElement.GetComponent<VerletPhysics.VerletDistanceJoint>().minDistance = minDist;
        }
    }
}
