using UnityEngine;

namespace FenvaLix
{
    public class Cup : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
