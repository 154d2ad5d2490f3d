/*
 * Forwards Lock, Unlock or Lift to Marker.main, and an unrecognized word or a missing argument
 * does nothing.
 */
namespace Neighbor 
{
    // magnetic marker
    public class MarkerTask : BlockingTask
    {
        public override void Dispatch()
        {
            if (args.Count > 0)
            {
                if (args[0] == "Lock")
                {
                    Marker.main.Lock();
                }
                if (args[0] == "Unlock")
                {
                    Marker.main.Unlock();
                }
                if (args[0] == "Lift")
                {
                    Marker.main.Lift();
                }
            }

            // Completes in the same call, whatever the argument.
            Complete();
        }
    }
}
