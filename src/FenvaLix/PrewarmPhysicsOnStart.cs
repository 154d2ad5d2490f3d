/*
 * Calls the verlet physics system's Prewarm with 10 when the scene starts.
 */
using UnityEngine;

namespace FenvaLix
{
    public class PrewarmPhysicsOnStart : MonoBehaviour
    {
        void Start()
        {
            VerletPhysics.VerletPhysicsSystem.instance.Prewarm(10);
        }
    }
}
