using Neighbor;
using UnityEngine;

namespace Neighbor 
{
    // Enqueue units as lines in a script
    public class QueueTask : BlockingTask
    {
        public override void Dispatch()
        {
            if (args.Count > 0)
            {
                // capture raw text for Queue() as a single line
                string units = raw.Substring(raw.IndexOf("Queue") + 6);

                BlockingManager.main.Queue(units);
            }

            Complete();
        }
    }
}
