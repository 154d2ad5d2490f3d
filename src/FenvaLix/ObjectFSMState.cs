/*
 * Base class for states driven by ObjectFSM; it finds its machine among its parents. On a state
 * change the machine sets exitRequested and onExited and then calls OnRequestExitState. The state
 * must eventually call OnExitState for the switch to finish, and the base version does this at
 * once. The generic variant reads a component of type T on the machine's own GameObject.
 */
using UnityEngine;
using System;

namespace FenvaLix
{
    public class ObjectFSMState : MonoBehaviour
    {
        public ObjectFSM fsm
        {
            get
            {
                if (!_fsm)
                {
                    _fsm = GetComponentInParent<ObjectFSM>();
                }
                return _fsm;
            }
        }

        /// <summary>
        /// Whether exiting this state was requested by a state change
        /// </summary>
        public bool exitRequested { get; set; }

        /// <summary>
        /// Call this method to set this state as current, needed when States are not defined by code but through the object fsm instance
        /// </summary>
        public void ActivateState()
        {
            fsm.SetState(this);
        }

        private ObjectFSM _fsm;

        public Action onExited;

        /// <summary>
        /// Method called when a state switch is requested, the calling code may NOT change the state until the exit confirmation requested
        /// <para>Call OnExitState to actually exit the state and release the state switch request</para>
        /// </summary>
        public virtual void OnRequestExitState()
        {
            // Throws when called directly, because only SetState raises the flag first.
            if (!exitRequested)
            {
                throw new UnityException("Exit must be requested by state change");
            }
            OnExitState();
        }

        public virtual void OnEnterState() { }

        public virtual void OnExitState()
        {
            exitRequested = false;
            // Requires a pending exit request, since onExited is null otherwise.
            onExited();
            // Cleared after the call, so one request enters the next state only once.
            onExited = null;
        }

        /// <summary>
        /// Unity calls this only while the state's GameObject is active, which is while the state
        /// is current.
        /// </summary>
        public virtual void Update() { }
    }

    public class ObjectFSMState<T> : ObjectFSMState where T : MonoBehaviour
    {
        public T target
        {
            get
            {
                // Looked up on every access, not cached.
                return this.fsm.gameObject.GetComponent<T>();
            }
        }
    }
}
