/*
 * Reparents a found object under another found object, or under the scene root when the second
 * argument is $World.
 */
using UnityEngine;

namespace Neighbor 
{
    // Assign a parent transform to a game object
    public class ParentTask : BlockingTask
    {
        public override void Dispatch()
        {
            if(args.Count != 2)
            {
                BlockingManager.main.LogError("both game object and parent must be specified: " + raw);
                return;
            }
            Transform go = BlockingManager.Find(args[0]);
            Transform parent = null;
            if (go == null)
            {
                BlockingManager.main.LogError("game object not found: " + raw);
                return;
            }
            if (args[1] == "$World")
            {
                parent = null;
            }
            else
            {
                parent = BlockingManager.Find(args[1]);
                if (parent == null)
                {
                    BlockingManager.main.LogError("parent not found: " + raw);
                    return;
                }
            }

            // Assigning Transform.parent keeps the object's world position and rotation, so the
            // object does not move on screen and only its local values are recomputed.
            go.parent = parent;
            Complete();
        }
    }
}
