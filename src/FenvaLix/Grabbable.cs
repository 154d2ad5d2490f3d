/*
 * Lets a pointer drag a Rigidbody2D by joining it, through a RelativeJoint2D, to a temporary
 * kinematic anchor body that follows the InputHandle. OnStartGrab creates the anchor, OnUpdateGrab
 * moves it to the pointer each frame, and OnEndGrab gives the body the pointer's velocity and
 * destroys the anchor. Whether the anchor exists is the whole grab state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FenvaLix
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Grabbable : MonoBehaviour, IEventSystemHandler, ICustomPointerGrabEvent
    {
        Rigidbody2D _rb2d;
        public Rigidbody2D rb2d
        {
            get
            {
                if (!_rb2d)
                    _rb2d = GetComponent<Rigidbody2D>();
                return _rb2d;
            }
        }

	    [SerializeField]
	    private bool _grabOnPressed;
	    public bool grabOnPressed
	    {
		    get { return _grabOnPressed; }
	    }      

        GameObject grabObj;
        Rigidbody2D grabObjRigidbody;
        Vector3 offset;

        /// <summary>
        /// True only while the anchor object exists, so destroying it in OnEndGrab also ends the
        /// grab.
        /// </summary>
        internal bool isGrabbed
        {
            get
            {
                return grabObj;
            }
        }

        Vector2 velocityMulti = Vector2.one;
        
        public void OnStartGrab(InputHandle handle)
        {
			// Kinematic bodies, a disabled component or an existing grab all refuse a new grab, so
			// a second handle cannot start a second joint.
			if (rb2d.isKinematic || !enabled || isGrabbed)
				return;
            grabObj = new GameObject();
            grabObjRigidbody = grabObj.AddComponent<Rigidbody2D>();
            grabObjRigidbody.isKinematic = true;
            grabObjRigidbody.position = handle.position;
            var rj = grabObj.AddComponent<RelativeJoint2D>();
            rj.connectedBody = GetComponent<Rigidbody2D>();
            // This is the grab point's offset from the body, negated. For example, grabbing at
            // (2,1) on a body at (0,0) gives (-2,-1). Auto-configuration is switched off after
            // this so the value stands, and maxTorque 0 means the joint applies no torque.
            rj.linearOffset = -(handle.position - transform.position);
            rj.autoConfigureOffset = false;
            rj.correctionScale = 0.7f;
            rj.maxTorque = 0;
        }

        public void OnUpdateGrab(InputHandle handle)
        {
            if (!isGrabbed)
                return;
            grabObjRigidbody.position = handle.position;
        }

        public void OnEndGrab(InputHandle handle)
        {
            if (!isGrabbed)
                return;
            if (enabled)
            {
                // With velocityMulti at its default of one, the throw equals the handle's
                // velocity. When the component is disabled the velocity is skipped, but the anchor
                // is still destroyed.
                var eventualVelocity = (Vector2) handle.velocity;
                eventualVelocity.Scale(velocityMulti);
                rb2d.velocity = eventualVelocity;
            }
            Destroy(grabObj);
        }
    }
}
