/*
 * Holds the SimpleShadow references that belong to a ball; it has no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaLix
{
    public class Ball : MonoBehaviour
    {
        public List<SimpleShadow> shadows;
    }
}
