/*
 * Only in edit mode, snaps the object so that its joint sits at the connected body's world anchor,
 * which lets joint chains be laid out in the scene. Distance joints are placed their maxDistance
 * below that point.
 */
using UnityEngine;
using System.Collections;

using IEnumerator = System.Collections.IEnumerator;
using VerletPhysics;

namespace FenvaLix
{
	[ExecuteInEditMode]
	public class FollowConnected : MonoBehaviour {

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
		
		// Update is called once per frame
		void Update () {
	        // Returns in play mode, so positioning happens only in the editor.
	        if (Application.isPlaying)
	        {
	            return;
	        }

	        if (joint && joint.connectedBody)
	        {
	            var offset = Vector3.zero;

	            if (joint is VerletDistanceJoint)
	            {
	                // A distance joint is offset by its full length straight down in world space.
	                offset = Vector3.down * (joint as VerletDistanceJoint).maxDistance;
	            }

	            transform.position = (Vector3)joint.worldConnectedAnchor - transform.TransformVector((Vector3)joint.anchor) + offset;
	        }
		}
	}
}
