/*
 * Sends a Unity SendMessage call by name to a scene object found through BlockingManager.Find.
 * With a third argument of Wait, the receiver gets a Response delegate and the task finishes only
 * when the receiver invokes it. Otherwise the message goes out with an optional string argument
 * and the task completes at once.
 */
using UnityEngine;

namespace Neighbor 
{
    // Dispatch a message to a game object
    public class MessageTask : BlockingTask
    {
        // a delegate type for callbacks upon message receipt
        public delegate void Response();

        public GameObject targetObject;

        public override void Dispatch()
        {
            if (args.Count >= 2)
            {
                Transform target = BlockingManager.Find(args[0]);
                if (target == null)
                {
                    BlockingManager.main.LogError("target game object not found: " + raw);
                    return;
                }

                targetObject = target.gameObject;

                // Wait takes the place of the string argument, so a waited message cannot also
                // carry one.
                if(args.Count == 3 && args[2] == "Wait")
                {
                    Response callback = new Response(OnResponse);
                    targetObject.SendMessage(args[1], callback);
                }
                else
                {
                    if(args.Count == 3)
                    {
                        // DontRequireReceiver lets the message pass without an error when no
                        // component on the object implements it.
                        targetObject.SendMessage(args[1], args[2], SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        targetObject.SendMessage(args[1], SendMessageOptions.DontRequireReceiver);
                    }
                    OnResponse();
                }
            }
            else
            {
                BlockingManager.main.LogError("game object and message name required: " + raw);
            }
        }

        public void OnResponse()
        {
            Complete();
        }
    }
}
