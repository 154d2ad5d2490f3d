using UnityEngine;

namespace Neighbor 
{
    // Responds to global events through invoking methods on its
    // Character Manager.
    public class CharacterEventListener : MonoBehaviour
    {
        public CharacterEventResponse[] responses;

        public void Start()
        {
            foreach(CharacterEventResponse response in responses)
            {
                response.Bind(this);
            }
        }
    }
}
