using UnityEngine;

namespace Neighbor 
{
    // Display object info, if it's got any (e.g., images or "pictures", sounds, or text)
    public class ExamineThingTask : BlockingTask
    {
        public ThingInTheWorld tw;

        public override void Dispatch()
        {
            if (args.Count == 0)
            {
                BlockingManager.main.LogError("object/thing name must be given: " + raw);
                return;
            }

            string type = args[0].Split(':')[0];
            string name = args[0].Substring(args[0].IndexOf(':') + 1);
            bool shouldShuffle = true;
            if (args.Count == 2 && args[1] == "NoShuffle")
            {
                shouldShuffle = false;
            }

            if(type == "Thing")
            {
                // we need to find a specific thing and display its data, but we need
                // to simulate the "pickup" event because we need to make sure it goes
                // to the player's inventory rather than having an instance in the world
                // we don't need to call "Take()" since that animates, and it's just gonna go away

                // we can get the thing by id from the main AllTheThings object
                Thing thing = AllTheThings.main.GetThing(name);
                MagicTitleCard.main.ExamineThing(thing, null, shouldShuffle);
            }
            else if (type == "Object")
            {
                // we need to find an actual instance in the scene and display its data
                // we don't need to simulate any event on this one, since it's already in the world
                Transform result = BlockingManager.Find(name);
                if (result == null)
                {
                    BlockingManager.main.LogError("target game object not found: " + raw);
                    return;
                }
                tw = result.GetComponent<ThingInTheWorld>();
                if(tw == null)
                {
                    BlockingManager.main.LogError("target game object has no ThingInTheWorld: " + raw);
                    return;
                }
                MagicTitleCard.main.ExamineThing(tw, shouldShuffle);
            }
            else
            {
                BlockingManager.main.LogError("Argument should start with either 'Thing:' or 'Object:' : " + raw);
                return;
            }

            // note: this can only be interrupted during the image's transit, so its fine 
            EventManager.AddEventListener("hide-title-card", Complete, true);
        }   
    }
}
