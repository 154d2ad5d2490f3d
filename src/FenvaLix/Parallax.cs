/*
 * Each frame, sets local x to the parent's world x times strength, keeping y and z. For example,
 * strength 0.5 with the parent at x 4 gives local x 2.
 */
using UnityEngine;

namespace FenvaLix
{
    //parallax
    public class Parallax : MonoBehaviour
    {
        public float strength = 1;

        void Start()
        {
        }

        void Update()
        {
            var pos = transform.localPosition;
            pos.x = transform.parent.position.x * strength;
            transform.localPosition = pos;
        }
    }
}
