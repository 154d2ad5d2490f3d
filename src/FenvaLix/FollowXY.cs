/*
 * After other Updates each frame, copies the target's x and/or y plus offset onto this transform.
 * Axes that are not selected, and z, stay unchanged. Without a target it does nothing.
 */
using UnityEngine;

namespace FenvaLix
{
	public class FollowXY : MonoBehaviour {

		void Start () {
		
		}

	    public bool followX;
	    public bool followY;
	    public Vector2 offset;

	    public Transform target;
		
		void LateUpdate () {

	        if (!target)
	        {
	            return;
	        }

			transform.position = new Vector3(
	            followX ? target.position.x + offset.x : transform.position.x, 
	            followY ? target.position.y + offset.y : transform.position.y, 
	            transform.position.z);
		}
	}
}
