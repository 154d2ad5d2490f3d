/*
 * Each frame rotates the object about z so that its x axis points from its joint's world anchor to
 * the connected body's world anchor. That direction is shifted by offsetInConnectedSpace, which is
 * turned by the connected body's rotation, and angleOffset then adds degrees. Without a joint or
 * connected body it does nothing.
 */
using UnityEngine;
using System.Collections;

using IEnumerator = System.Collections.IEnumerator;
using VerletPhysics;

namespace FenvaLix
{
	public class LookAtConnected : MonoBehaviour {

	    public VerletPhysics.VerletJoint joint
	    {
	        get
	        {
	            if (!_joint)
	            {
	                _joint = GetComponent<VerletPhysics.VerletJoint>();
	            }
	            return _joint;
	        }
	    }

	    private VerletPhysics.VerletJoint _joint;

		void Start () {
		
		}

	    public Vector3 offsetInConnectedSpace;
	    public float angleOffset;
		
		// Update is called once per frame
		void Update () {

	        if (!joint || !joint.connectedBody)
	        {
	            return;
	        }


	        var dir = (Vector3)joint.worldConnectedAnchor + joint.connectedBody.transform.TransformDirection(offsetInConnectedSpace) - (Vector3)joint.worldAnchor;
	    
	        // Atan2 gives the heading in radians; for example dir (0,1) yields π/2, which is 90
	        // degrees before angleOffset.
	        var r = Mathf.Atan2(dir.y, dir.x);

	        transform.rotation = Quaternion.Euler(0, 0, r * Mathf.Rad2Deg + angleOffset);
		}
	}
}
