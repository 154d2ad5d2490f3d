namespace Neighbor 
{
    // end the current sequence (game is bad)
    public class InterruptTask : BlockingTask
    {
        public override void Dispatch()
        {
            // be as harsh as possible without actually causing the process to die
            if(args.Count == 0)
            {
                BlockingManager.main.Interrupt();
            }

            // or be more selective about which threads to die
            else
            {
                foreach(string thread in args)
                {
                    BlockingManager.main.Interrupt(thread);
                }
            }

            Complete();
        }
    }
}
