/*
 * Enters sleep by setting the asleep flag, switching the environment to its asleep speed and
 * starting meditation, then completes.
 */
namespace Neighbor 
{
    // Speed up game time above normal
    public class SleepTask : BlockingTask
    {
        public override void Dispatch()
        {
            AllTheThings.main.flags["asleep"] = true;
            CraterEnvironment.main.AsleepSpeed();
            TwentyFourHourDJ.main.EnterMeditation();
            Complete();
        }
    }
}
