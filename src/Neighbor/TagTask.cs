/*
 * Sets the tag of an object found by BlockingManager.Find, and takes exactly two arguments, the
 * object name and the tag.
 */
namespace Neighbor 
{
    // Assign an object's tag
    public class TagTask : BlockingTask
    {
        public override void Dispatch()
        {
            if (args.Count != 2)
            {
                BlockingManager.main.LogError("game object name and tag not specified: " + raw);
                return;
            }

            UnityEngine.Transform go = BlockingManager.Find(args[0]);
            if (go == null)
            {
                BlockingManager.main.LogError("could not find game object: " + raw);
                return;
            }

            // Unity throws for a tag that is not defined in the project's tag list.
            go.tag = args[1];

            Complete();
        }
    }
}
