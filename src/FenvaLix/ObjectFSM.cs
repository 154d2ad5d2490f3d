/*
 * Runs one active child state at a time; each state is an ObjectFSMState component whose
 * GameObject is active only while it is current. Awake indexes the states by concrete type, and
 * Start deactivates all of them and then enters startState. SetState asks the current state to
 * exit and hands it a callback. Only when that state calls OnExitState does the callback
 * deactivate it, enter the new state, run the enter callback and OnEnterState, and raise
 * OnStateChanged. Until then isExiting makes any further SetState throw.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Type = System.Type;

namespace FenvaLix
{
    /// <summary>
    /// <para>Base class for a finite state machine that is defined and maintained by a game component (e.g. being in only one state at any time).</para>
    /// <para>Qualifications for an object fsm:</para>
    /// <para>1. Only one state can be active (e.g. being in one state) at any point in time</para>
    /// <para>2. Each state (e.g. being in that state)</para>
    /// <para>2.1. Has access to the game object with which it is dealing with, to be able to manipulate or read data</para>
    /// <para>2.2. When switching states, has access to the exiting state, and the entering state, to use the information of the</para>
    /// <para>exiting state to handle any transitions, and inform the entering state about further processing</para>
    /// </summary>
    public class ObjectFSM : MonoBehaviour
    {
        /// <summary>
        /// Keyed by exact runtime type, so SetStateByType finds a state only under its own class,
        /// never under a base class.
        /// </summary>
        private Dictionary<Type, ObjectFSMState> allStatesByType =
            new Dictionary<Type, ObjectFSMState>();

        /// <summary>
        /// The one object fsm state that is on is the current state
        /// </summary>
        public ObjectFSMState currentState { get; private set; }

        /// <summary>
        /// Start state of the fsm, only used in editor where states are left enabled
        /// </summary>
        public ObjectFSMState startState;



        /// <summary>
        /// Time at which this state was entered
        /// </summary>
        public float enterTime { get; private set; }

        /// <summary>
        /// State time in seconds
        /// </summary>
        public float stateTime { get { return Time.realtimeSinceStartup - enterTime; } }

        /// <summary>
        /// Set to the outgoing state on every entry; it is null after the first entry from no
        /// state.
        /// </summary>
        public ObjectFSMState previousState { get; private set; }

        /// <summary>
        /// True from the exit request until the exiting state calls back; SetState throws while it
        /// is set.
        /// </summary>
        private bool isExiting;

        public event Action<ObjectFSMState> OnStateChanged;

        void Awake()
        {
            // add all states
            var states = GetComponentsInChildren<ObjectFSMState>(true);
            for (int i = 0; i < states.Length; i++)
            {
                // When two children share a type, the first one found is indexed and the others
                // cannot be reached by type.
                if (allStatesByType.ContainsKey(states[i].GetType()))
                {
                    continue;
                }
                allStatesByType.Add(states[i].GetType(), states[i]);
            }
        }

        void Start()
        {
            var states = GetComponentsInChildren<ObjectFSMState>(true);

            // In the editor, the first child whose own GameObject is active replaces the
            // inspector's startState; builds use the inspector value.
            if (Application.isEditor)
            {
                // find the startState, not actually used in regular builds
                for (int i = 0; i < states.Length; i++)
                {
                    if (states[i].gameObject.activeSelf)
                    {
                        startState = states[i];
                        break;
                    }
                }
            }

            // finally deactivate all states so OnDisable befhaviour is invoked and we are in a defined state
            for (int i = 0; i < states.Length; i++)
            {
                // Toggling each state on and then off runs OnEnable and OnDisable even for states
                // left inactive, so all of them start in the same disabled condition.
                states[i].gameObject.SetActive(true);
                states[i].gameObject.SetActive(false);
            }

            // Without a start state there is no current state until SetState is called.
            if (startState)
            {
                SetState(startState);
            }
        }

        /// <summary>
        /// Enters a new state by type, using generics
        /// <para>Example: fsm.EnterState&lt;BeforeState&gt;();</para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void SetStateByType<T>(Action<T> onEnterCallback = null) where T : ObjectFSMState
        {
            if (allStatesByType.ContainsKey(typeof(T)))
            {
                SetState((T)allStatesByType[typeof(T)], onEnterCallback);
                return;
            }

            // load state dynamically for on the go states that aren't defined in the prefab
            // this is a just a fallback if the objects haven't been predefined
            T newState = new GameObject("State: " + typeof(T)).AddComponent<T>();
            newState.transform.parent = transform;
            // Deactivated at once so that, like predefined states, it is activated only on entry.
            newState.gameObject.SetActive(false);

            allStatesByType.Add(typeof(T), newState);

            SetState(newState, onEnterCallback);
        }

        /// <summary>
        /// Actual entering of the new state after the previous one has exited
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="newState"></param>
        private void EnterNewState<T>(T newState, Action<T> onEnterCallback) where T : ObjectFSMState
        {
            previousState = currentState;
            currentState = newState;

            if (currentState != null)
            {
                // Uses real time, so stateTime ignores Time.timeScale.
                enterTime = Time.realtimeSinceStartup;
                currentState.gameObject.SetActive(true);
                // The callback runs after activation, once OnEnable has run, and before
                // OnEnterState, so callers can configure the state first.
                if (onEnterCallback != null)
                {
                    onEnterCallback((T)currentState);
                }

                currentState.OnEnterState();
            }

            // Raised for a null state too, as after ClearState.
            if (OnStateChanged != null)
            {
                OnStateChanged(currentState);
            }
        }

        /// <summary>
        /// Returns the state that is currently active, cast to the given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetState<T>() where T : ObjectFSMState
        {
            // Returns null when there is no current state and throws InvalidCastException when the
            // current state is not a T.
            return (T)currentState;
        }

        /// <summary>
        /// Sets the current state to null
        /// </summary>
        public void ClearState()
        {
            // A null target still goes through the normal exit handshake and then enters no state.
            SetState<ObjectFSMState>(null);
        }

        public void SetState<T>(T newState, Action<T> onEnterCallback = null) where T : ObjectFSMState
        {
            if (isExiting)
            {
                // if we are already switching states
                // this could happen if a transition is done
                // by only using dynamic actions that don't break the flow
                // such as OnAnimationComplete
                throw new UnityException("Can't change state to '" + newState + "', waiting for '" + currentState + "' to exit");
            }
            // Runs once the current state confirms its exit, either inside OnRequestExitState or
            // later from the state's own code.
            Action Finished = delegate ()
            {
                if (currentState)
                {
                    currentState.gameObject.SetActive(false);
                }

                // then enter new state
                EnterNewState(newState, onEnterCallback);
                // Reset only after the new state is entered, so while a previous state existed, a
                // SetState call from OnEnterState or an OnStateChanged handler throws.
                isExiting = false;
            };

            // if there is no current state, enter the new one directly
            if (currentState != null)
            {
                // The flag, onExited and exitRequested must all be set before OnRequestExitState
                // runs, because the base implementation checks exitRequested and calls onExited
                // immediately.
                isExiting = true;
                currentState.onExited = Finished;
                currentState.exitRequested = true;
                currentState.OnRequestExitState();
            }
            else
            {
                Finished();
            }
        }
    }
}
