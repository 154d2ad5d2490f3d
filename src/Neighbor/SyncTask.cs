/*
 * Blocks its thread until every named thread has left BlockingManager.main.threads.
 */
using System.Collections.Generic;
using System.Linq;

namespace Neighbor 
{
    // Wait for dependent threads to be removed
    public class SyncTask : BlockingTask
    {
        public List<string> remaining;

        public override void Dispatch()
        {
            remaining = args.ToList();
        }
        
        /// <summary>
        /// Each frame keeps only the names still in threads, so for Sync A B the list becomes [B]
        /// once A ends. The task completes when the list is empty, which is the first frame if no
        /// names were given.
        /// </summary>
        public override void Update()
        {
            List<string> next = new List<string>();
            foreach(string r in remaining)
            {
                if(BlockingManager.main.threads.ContainsKey(r))
                {
                    next.Add(r);
                }
            }

            // remove those no longer remaining
            remaining = next;
            if(remaining.Count == 0)
            {
                Complete();
            }
        }
    }
}
