/*
 * Starts a named subthread in parallel and ties it to the forking thread. Init appends a
 * SemaphoreTask to the end of the named thread's queue and keeps a reference to it. When the fork
 * is dispatched or interrupted, it calls Mark, which completes that semaphore. The semaphore's own
 * Dispatch does nothing, so it completes only through Mark.
 */
using System.Linq;

namespace Neighbor 
{
    // Execute a task in parallel
    public class ForkTask : BlockingTask
    {
        public SemaphoreTask semaphore;

        public override void Init()
        {
            // Without exactly one thread name no semaphore is made, and Dispatch then completes
            // without marking anything.
            if(args.Count != 1)
            {
                BlockingManager.main.LogError("subthread not specified: " + raw);
                return;
            }

            semaphore = CreateSemaphore();
        }

        public override void Dispatch()
        {
            if (semaphore != null)
            {
                semaphore.Mark();
            }

            Complete();
        }

        public override void Interrupt()
        {
            if (!completed)
            {
                completed = true;
            }

            if (semaphore != null)
            {
                semaphore.Mark();
            }
        }

        public SemaphoreTask CreateSemaphore()
        {
            SemaphoreTask semaphore = new SemaphoreTask();
            semaphore.thread = args[0];
            semaphore.cmd = "Semaphore";
            semaphore.args = (new string[] { thread }).ToList();
            semaphore.raw = args[0] + " Semaphore " + thread;
            semaphore.condition = string.Empty;

            // new units are appended at the end of this thread
            BlockingThread sub = BlockingManager.main.GetOrCreateThread(semaphore.thread);
            sub.queue.Add(semaphore);

            return semaphore;
        }
    }

    // Retrieve status of parallel task
    public class SemaphoreTask : BlockingTask
    {
        public override void Dispatch()
        { }

        public void Mark()
        {
            Complete();
        }
    }
}
