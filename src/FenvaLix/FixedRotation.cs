/*
 * Resets the world rotation to identity after all Updates each frame, so a rotating parent never
 * tilts this object.
 */
using UnityEngine;

namespace FenvaLix
{
	public class FixedRotation : MonoBehaviour {

		void Start () {
		
		}
		
		void LateUpdate () {
	        transform.rotation = Quaternion.identity;
		}
	}
}
