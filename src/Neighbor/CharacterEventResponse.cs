/*
 * Holds one configured reaction of a character to a named global event. CharacterEventListener
 * calls Bind for each of its responses at Start, and Bind caches that listener and the
 * CharacterManager on its object, then subscribes OnEventTriggered to the event. When the event
 * fires, Dispatch routes by type to one manager call, and each Clear type undoes its matching
 * setter.
 */
using System;
using UnityEngine;

namespace Neighbor 
{
    // Different types of responses
    [Serializable]
    public class CharacterEventResponse
    {
        public string eventName;
        public CharacterEventResponseType type;

        // the targets could resolve to a transform (eg, position, object to avert gaze from) or to another CharacterManager
        // but we'll decide that manually and resolve it when the event is received
        public GameObject target;

        // these are resolved on the destination side
        protected CharacterEventListener listener;
        /// <summary>
        /// Looked up on the listener's own game object, so that object needs a CharacterManager for
        /// any dispatch to reach a character.
        /// </summary>
        protected CharacterManager manager;

        // join to the parent listener
        public void Bind(CharacterEventListener l)
        {
            listener = l;
            manager = listener.GetComponent<CharacterManager>();
            // The false flag keeps this subscription alive for every firing, unlike ListenTask's
            // one-shot subscription.
            EventManager.AddEventListener(eventName, OnEventTriggered, false);
        }

        public void OnEventTriggered()
        {
            // Events keep arriving while the character is inactive or the listener is disabled,
            // and this check drops them instead of acting.
            if(manager.gameObject.activeInHierarchy && listener.enabled)
            {
                Dispatch();
            }
        }

        public void Dispatch()
        {
            // A type without a case here is ignored without any log.
            switch (type)
            {
                case CharacterEventResponseType.MoveTo:
                    DispatchMoveTo();
                    break;
                case CharacterEventResponseType.LookAt:
                    DispatchLookAt();
                    break;
                case CharacterEventResponseType.Follow:
                    DispatchFollow();
                    break;
                case CharacterEventResponseType.WalkOnly:
                    DispatchWalkOnly();
                    break;
                case CharacterEventResponseType.ClearMove:
                    DispatchClearMove();
                    break;
                case CharacterEventResponseType.ClearLook:
                    DispatchClearLook();
                    break;
                case CharacterEventResponseType.ClearFollow:
                    DispatchClearFollow();
                    break;
                case CharacterEventResponseType.ClearWalkOnly:
                    DispatchClearWalkOnly();
                    break;
            }
        }

        public void DispatchMoveTo()
        {
            manager.MoveTo(target.GetComponent<Transform>(), null);
        }

        public void DispatchLookAt()
        {
            Transform look;
            // A character target is looked at through its focus transform, and any other object
            // through its own transform.
            CharacterManager targetCharacter = target.GetComponent<CharacterManager>();
            if (targetCharacter != null)
            {
                look = targetCharacter.focus;
            }
            else
            {
                look = target.GetComponent<Transform>();
            }
            manager.LookAt(look);
        }

        public void DispatchFollow()
        {
            manager.Follow(target.GetComponent<CharacterManager>());
        }

        public void DispatchWalkOnly()
        {
            // Walk-only is expressed as mobility level 0 and is undone by ClearMobility in
            // DispatchClearWalkOnly.
            manager.SetMobility(0);
        }

        public void DispatchClearMove()
        {
            manager.ClearMove();
        }

        public void DispatchClearLook()
        {
            manager.ClearLook();
        }

        public void DispatchClearFollow()
        {
            manager.ClearFollow();
        }

        public void DispatchClearWalkOnly()
        {
            manager.ClearMobility();
        }
    }
}
