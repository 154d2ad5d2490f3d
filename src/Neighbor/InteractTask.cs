/*
 * Switches GameStateManager.main.interact from a script command that takes exactly one argument,
 * On or Off, compared case-sensitively.
 */
namespace Neighbor 
{
    // Togle availability of interaction
    public class InteractTask : BlockingTask
    {
        public override void Dispatch()
        {
            if(args.Count == 1)
            {
                if (args[0] == "Off")
                {
                    GameStateManager.main.interact = false;
                    Complete();
                }
                else if (args[0] == "On")
                {
                    GameStateManager.main.interact = true;
                    Complete();
                }
                else
                {
                    // Any other word, like a wrong argument count below, logs an error and leaves
                    // the task uncompleted.
                    BlockingManager.main.LogError("only 'On' and 'Off' are valid: " + raw);
                }
            }
            else
            {
                BlockingManager.main.LogError("only 'On' and 'Off' are valid: " + raw);
            }
        }
    }
}
