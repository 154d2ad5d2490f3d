using UnityEngine;

namespace Neighbor 
{
    // assign a new parent to an object and apply a placement transform relative to that parent
    public class TransformTask : BlockingTask
    {
        public override void Dispatch()
        {
            if (args.Count == 0)
            {
                BlockingManager.main.LogError("game object must be specified: " + raw);
                return;
            }

            if (args.Count < 2)
            {
                BlockingManager.main.LogError("endpoint must be specified: " + raw);
                return;
            }

            Transform go = BlockingManager.Find(args[0]);
            if (go == null)
            {
                BlockingManager.main.LogError("could not find game object: " + raw);
                return;
            }

            // remember the old parent for later
            Transform oldParent = go.parent;

            // the new parent can be a literal game object or one of a few special symbols
            Transform newParent = null;
            if (args[1] == "$Local" || args[1] == "$Relative")
            {
                // if we want to just add a placement relative to the current transform, just assign the same parent (no effect) 
                newParent = go.parent;
            }
            else if (args[1] == "$Global")
            {
                // if we want to say its in the world, set transform to null
                newParent = null;
            }
            else
            {
                // we want to reparent to a new game object
                newParent = BlockingManager.Find(args[1]);
                if (newParent == null)
                {
                    BlockingManager.main.LogError("could not find endpoint: " + raw);
                    return;
                }
            }

            // only need to reset the transform if we're just moving to a normal parent
            if (args[1] != "$Relative")
            {
                go.parent = newParent;
                go.localPosition = Vector3.zero;
                go.localRotation = Quaternion.identity;
                go.localScale = Vector3.one;
            }

            // applying an offset placement is an optional 3rd argument
            BlockingPlacement placement = null;
            if (args.Count > 2 && BlockingManager.IsPlacement(args[2]))
            {
                placement = BlockingManager.ParsePlacement(args[2]);
                if(placement == null)
                {
                    BlockingManager.main.Log("warning: could not parse placement: " + raw);
                    return;
                }
                 
                go.localPosition += placement.position;
                go.localRotation *= placement.rotation;
            }

            // finally, restore the old parent
            go.parent = oldParent;

            Complete();
        }
    }
}
