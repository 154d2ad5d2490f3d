/*
 * Queues a blocking script's text when a Player-tagged collider enters while interaction is
 * allowed, then ignores entries until a cooldown runs out. The cooldown only counts down on frames
 * where the player is not inside: OnTriggerStay sets havePlayer, Update reads it, and LateUpdate
 * clears it for the next frame.
 */
using UnityEngine;

namespace Neighbor
{
    public class TriggerBlocking : MonoBehaviour
    {
        public TextAsset blockingScript;
        public float coolDown;
        float coolDownTimer;
        bool coolingDown;
        bool havePlayer;

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player" && GameStateManager.main.interact && !coolingDown)
            {
                BlockingManager.main.QueueScript(blockingScript.text);
                StartCoolDown();
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (other.tag == "Player")
            {
                havePlayer = true;
            }
        }

        void LateUpdate()
        {
            havePlayer = false;
        }

        void Update()
        {
            if (coolingDown && !havePlayer)
            {
                // E.g. a coolDown of 2 needs two seconds of frames without the player; a coolDown
                // of 0 ends on the first such frame.
                coolDownTimer = Mathf.MoveTowards(coolDownTimer, 0, Time.deltaTime);
                if (coolDownTimer == 0)
                {
                    coolingDown = false;
                }
            }
        }

        void StartCoolDown()
        {
            coolingDown = true;
            coolDownTimer = coolDown;
        }
    }
}
