using UnityEngine;

namespace Neighbor 
{
    // Print status messages
    public class LogTask : BlockingTask
    {
        // whether or not to print the time that the task was executed
        public bool timestamp;

        public override void Dispatch()
        {
            foreach (string s in args)
            {
                BlockingManager.main.Log(s + (timestamp ? " @ " + Time.time : string.Empty));
            }

            Complete();
        }
    }
}
