using System;
using System.Reflection;
using UnityEngine;

namespace Neighbor
{
    // it's probably going to happen that NavMesh agent can't be moved between levels with
    // level pivoting enabled, but without pivoting, objects outside the boundaries move
    // as expected
    [RequireComponent(typeof(NavMeshAgent))]
    public class CharacterAgent : MonoBehaviour
    {
        // true if the object is separated or not
        public bool detached;
        
        // the agent defined in this level
        [NonSerialized, HideInInspector]
        public NavMeshAgent local;

        // the agent defined in level A
        [NonSerialized, HideInInspector]
        public NavMeshAgent remote;
        
        // the agent that is currently active
        [NonSerialized, HideInInspector]
        public NavMeshAgent current;

        // the remote game object
        [NonSerialized, HideInInspector]
        public GameObject remoteObject;

        public void Awake()
        {
            // remember local agent (part of this instance by default)
            local = current = GetComponent<NavMeshAgent>();
        }

        /// <summary>
        /// Detaches this character agent from the current navigation space
        /// </summary>
        public void Detach(Platform platform=null)
        {
            // ignore if called more than once
            if(remoteObject == null)
            {
                // create new navigation space
                remoteObject = SceneUtils.CreateGameObject(gameObject.scene, gameObject.name + "Agent");
                remoteObject.transform.position = transform.position;
                remoteObject.transform.rotation = transform.rotation;
                // localize position, if using platforms, so the object shows up in the right place
                if(platform != null)
                {
                    platform.TransformToNavigationSpace(remoteObject.transform);
                }

                // create a copy of the navigation metadata, including parameters
                remote = GameObjectUtils.AddComponent<NavMeshAgent>(remoteObject, local, BindingFlags.Public);
                remote.radius = local.radius;
                remote.acceleration = local.acceleration;
                remote.angularSpeed = local.angularSpeed;
                remote.areaMask = local.areaMask;
                remote.enabled = local.enabled;

                // make sure the local navigation is re-enabled after the destination bridge finishes transit
                local.enabled = false;
                current = remote;
            }

            detached = true;
        }

        public void Attach()
        {
            // ignore if called more than once
            if(remoteObject != null)
            {                
                // transplant the truth back to local game object
                bool wasEnabled = remote.enabled;
                Destroy(remoteObject);
                remoteObject = null;
                remote = null;

                // restore local navigation
                local.enabled = wasEnabled;
                current = local;
            }

            detached = false;
        }

        public void Update()
        {
            // detach and configure navigation when destination bridge starts
            if(detached && remoteObject == null)
            {
                Detach();
            }

            // attach and configure navigation when destination begins
            if(!detached && remoteObject != null)
            {
                Attach();
            }
        }

        public static CharacterAgent GetOrCreate(GameObject obj)
        {
            CharacterAgent agent = obj.GetComponent<CharacterAgent>();
            if (agent == null)
            {
                agent = obj.AddComponent<CharacterAgent>();
            }
            return agent;
        }
    }
}
