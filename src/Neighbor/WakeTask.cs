/*
 * Leaves sleep by clearing the asleep flag, restoring the environment's awake speed and ending
 * meditation, then completes.
 */
namespace Neighbor 
{
    // Normal game time progression
    public class WakeTask : BlockingTask
    {
        public override void Dispatch()
        {
            AllTheThings.main.flags["asleep"] = false;
            CraterEnvironment.main.AwakeSpeed();
            TwentyFourHourDJ.main.ExitMeditation();
            Complete();
        }
    }
}
