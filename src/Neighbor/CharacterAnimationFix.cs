using UnityEngine;

namespace Neighbor
{
    // this little script copies the position of two hip transforms in series
    // to ensure that animations starting at zero don't override a custom 
    // bind pose position.  for the brothers, they ended up with 183% height
    // in doors and cars, and only their heads were visible :3 YAY
    public class CharacterAnimationFix : MonoBehaviour
    {
        // derived
        protected Transform torso;
        protected Transform hip;

        // we need to know about torso, hip
        public void Awake()
        {
            // hierarchy is within known, but may not always be
            torso = TransformUtils.FuzzyFindRecursive(transform, "torso");
            hip = TransformUtils.FuzzyFindRecursive(transform, "hip");
        }

        // sync torso to hip
        public void LateUpdate()
        {
            if (torso && hip)
            {
                torso.localPosition = hip.localPosition;
            }
        }
    }
}
