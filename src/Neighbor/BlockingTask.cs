using System.Collections.Generic;

namespace Neighbor
{
    // One line of a blocking script: the thread it runs on, its command word and arguments. The manager
    // creates it and calls Init when the line is queued; its thread calls Start when it reaches the line,
    // then Update each frame until it is completed.
    public class BlockingTask
    {
        public string thread;
        public string cmd;
        public List<string> args = new List<string>();
        public string raw;
        public string condition;
        public bool completed;

        public virtual void Init()
        { }

        // Does not reset completed: a semaphore can be marked before its thread reaches it.
        public void Start()
        {
            Dispatch();
        }

        public virtual void Dispatch()
        { }

        public virtual void Update()
        { }

        public virtual void Interrupt()
        { }

        public void Complete()
        {
            completed = true;
        }
    }
}
