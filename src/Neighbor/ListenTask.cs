namespace Neighbor 
{
    // Pause a sequence until an event from the script file is received
    public class ListenTask : BlockingTask
    {
        public override void Dispatch()
        {
            if (args.Count != 1)
            {
                BlockingManager.main.LogError("event name must be given: " + raw);
                return;
            }

            // event is one-shot
            EventManager.AddEventListener(args[0], OnEventTriggered, true);
        }

        public void OnEventTriggered()
        {
            Complete();
        }
    }
}
