using System.Collections.Generic;
using UnityEngine;

namespace Neighbor 
{
    // Enable or disable derived components
    public class StateTask : BlockingTask
    {
        public static List<GameObject> deactivated;

        public int mode;

        public StateTask(int mode)
        {
            this.mode = mode;
        }

        public override void Dispatch()
        {
            if(args.Count == 0)
            {
                BlockingManager.main.LogError("game object name must be specified: " + raw);
                return;
            }

            // check 'deactivated' before calling Find() in case we're trying to reactivate an inactive object
            GameObject go = null;

            foreach(GameObject inactive in deactivated)
            { 
                if(BlockingManager.GetAbsName(inactive.transform) == args[0])
                {
                    go = inactive;
                    break;
                }
            }

            // it wasn't deactivated when this script started, so we should be able to find it
            if (go == null)
            {
                Transform result = BlockingManager.Find(args[0]);
                if (result != null)
                {
                    go = result.gameObject;
                }
            }

            if (go == null)
            {
                BlockingManager.main.LogError("could not find game object: " + raw);
                return;
            }

            // we found it in the bucket, so reactivate and remove from the bucket
            if(mode == 1 && deactivated.Contains(go))
            {
                deactivated.Remove(go);
            }

            // by default we toggle the game object, but we can target components to remove instead
            Behaviour behaviour = null;
            if(args.Count == 2)
            {
                // this cast returns null if c# can't match it with the string as-is.  
                // That's bad when you want to try and match base.DerivedType derivedComponent.
                // Instead, we may need to cast iteratively, or toggle without the need to use c# script.
                behaviour = go.GetComponent(args[1]) as Behaviour;

                if (behaviour == null)
                {
                    bool success = ToggleDerivedComponent(go, args[1], mode == 1 ? true : false);
                    if(success)
                    {
                        Complete();
                        return;
                    }
                    else
                    {
                        BlockingManager.main.LogError("could not find specified component on game object: "+ raw);
                        return;
                    }
                }
            }

            // toggle whole object or just a component
            if (behaviour != null)
            {
                behaviour.enabled = mode == 1 ? true : false;
            }
            else
            {
                go.SetActive(mode == 1 ? true : false);
            }

            // if we're deactivating the object (only), remember it in case we need to reactivate
            if ((mode == 0) && args.Count == 1)
            {
                deactivated.Add(go);
            }
            Complete();
        }
    
        // must be a base class or a variant that is also a behaviour
        public bool ToggleDerivedComponent(GameObject obj, string type, bool enabled)
        {
            Renderer renderer = obj.GetComponent(type) as Renderer;
            if(renderer != null)
            {
                renderer.enabled = enabled;
                return true;
            }

            Collider collider = obj.GetComponent(type) as Collider;
            if (collider != null)
            {
                collider.enabled = enabled;
                return true;
            }

            return false;
        }
    }
}
