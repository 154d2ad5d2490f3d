/*
 * Drags a VerletBody by pinning it, through a zero-length VerletDistanceJoint, to a temporary
 * fixed VerletBody anchor that follows the InputHandle. Rotation is locked during the grab and
 * eased toward grabbedTargetRotation. The body's origin is kept inside boundsRect, and the
 * original rotation lock is restored on release along with the handle's velocity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using VerletPhysics;

namespace FenvaLix
{
    [RequireComponent(typeof(VerletBody))]
    public class VerletGrabbable : MonoBehaviour, IEventSystemHandler, ICustomPointerGrabEvent
    {
        public Rect boundsRect;

        VerletBody _body;


        public VerletBody body
        {
            get
            {
                if (!_body)
                    _body = GetComponent<VerletBody>();
                return _body;
            }
        }

        [SerializeField]
        private bool _grabOnPressed;


        GameObject grabObj;
        VerletBody grabObjRigidbody;
        Vector3 offset;
        internal bool isGrabbed
        {
            get
            {
                return grabObj;
            }
        }

        public bool grabOnPressed
        {
            get { return _grabOnPressed; }
        }

        public void OnStartGrab(InputHandle handle)
        {
            if (!body.enabled || isGrabbed)
                return;
            grabObj = new GameObject();
            grabObjRigidbody = grabObj.AddComponent<VerletBody>();
            grabObjRigidbody.isPositionFixed = true;
            grabObjRigidbody.position = handle.position;
            // The grab point is stored in the body's local space so it moves with the body's
            // rotation.
            offset = body.transform.InverseTransformPoint(handle.position);
            var rj = grabObj.AddComponent<VerletDistanceJoint>();
            rj.thisBody = grabObj.GetComponent<VerletBody>();
            rj.connectedBody = body;
            rj.maxDistance = 0;
            rj.minDistance = 0;
            rj.connectedAnchor = offset;

            // Saves the rotation lock so OnEndGrab can restore it instead of always unlocking.
            oldRotationFixed = body.isRotationFixed;

            body.isRotationFixed = true;
        }

        bool oldRotationFixed = false;
        public float grabbedTargetRotation = 0;

        public void OnUpdateGrab(InputHandle handle)
        {
            if (!isGrabbed)
                return;
            // Rotates toward grabbedTargetRotation at up to 30 degrees per second.
            body.rotation = Mathf.MoveTowardsAngle(body.rotation, grabbedTargetRotation, Time.deltaTime*30f);
            Vector3 p = body.internalObj.TransformDirection(offset);
            // The body's origin (handle minus grab offset) is clamped into boundsRect and the
            // offset added back. For example, with xMax 10, handle x 12 and offset x 1, the origin
            // 11 is clamped to 10 and the anchor goes to 11.
            grabObjRigidbody.position = ClosestPointInRect(handle.position - p, boundsRect) + (Vector2)p;
        }

        public void OnEndGrab(InputHandle handle)
        {
            if (!isGrabbed)
                return;
            body.isRotationFixed = oldRotationFixed;
            // The body takes the handle's velocity as its release velocity.
            body.velocity = handle.velocity;
            Destroy(grabObj);
        }

        Vector2 ClosestPointInRect(Vector2 p, Rect rect)
        {
            p.x = Mathf.Clamp(p.x, rect.xMin, rect.xMax);
            p.y = Mathf.Clamp(p.y, rect.yMin, rect.yMax);
            return p;
        }
    }
}
