/*
 * Pauses its thread for a number of seconds that Update counts down.
 */
using System.Globalization;
using UnityEngine;

namespace Neighbor 
{
    // Pause a sequence for a preset number of seconds
    public class WaitTask : BlockingTask
    {
        public string test;
        public float timeout;
        public bool useTimeout;

        public override void Dispatch()
        {
            timeout = 0;
            if (args.Count != 1)
            {
                BlockingManager.main.LogError("timeout must be specified: " + raw);
                return;
            }

            // try to parse float timeout argument from script
            if (float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out timeout))
            {
                // The parse uses invariant culture, so 1.5 reads as one and a half under any
                // system locale.
                useTimeout = true;
            }
            else
            {
                // Without a valid number useTimeout stays false, so Update never completes the
                // task.
                BlockingManager.main.LogError("timeout must be a number: " + raw);
            }
                
        }

        public override void Update()
        {
            if(useTimeout)
            {
                // MoveTowards stops exactly at 0, so the equality test holds: 0.05 at 0.02 per
                // frame goes to 0.03, then 0.01, then 0.
                timeout = Mathf.MoveTowards(timeout, 0, Time.deltaTime);
                if (timeout == 0)
                {
                    Complete();
                }
            }
        }
    }
}
