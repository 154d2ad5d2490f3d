/*
 * Runs a visiting character through a state machine driven by two clocks. The "time-passes" event
 * counts hours: while Away it counts down to the next visit and calls Enter, and while Here it
 * counts down waitTime and calls Leave. Every frame, Update dispatches on state. An arriving
 * visitor stops early if the dweller comes close. Once Here, the visitor turns to face the dweller
 * and whistles while they are far away. Moves go through CharacterManager, whose completion
 * callbacks set Here and Away.
 */
using UnityEngine;

namespace Neighbor {
	public class CraterSam : MonoBehaviour {
        public enum State {
            Arriving,
            Here,
            Talking,
            Turning,
            Leaving,
            Away
        }

        public Transform awayPosition;
        public Transform herePosition;
        public float interruptDistance;
        public float turnDeltaAngle;

        public Vector2 whistleTimeoutRange;

        /// <summary>
        /// Not serialized, so each load starts Away and Start schedules the first visit.
        /// </summary>
        [System.NonSerialized]
        public State state = State.Away;
        [System.NonSerialized]
        public bool turning;

        protected CharacterManager manager;
        protected float whistleTimeout;

        int whistleNum = 1;
        private ThingHotspot hotspot;

        private int hoursUntilNextVisit;
        private int waitTime;
        /// <summary>
        /// While set by the shopping events, a visit that falls due is pushed back.
        /// </summary>
        private bool dwellerIsGone;

        public void Awake() {
            manager = GetComponent<CharacterManager>();
            hotspot = GetComponent<ThingHotspot>();
        }

        void Start () {
            // Integer Random.Range excludes its upper bound. The first visit is therefore 36 to 47
            // hours out when play began with time already elapsed, and 4 to 7 hours out otherwise.
            if(TheExperienceOfTime.main.beginningTotalHoursElapsed > 0) {
                hoursUntilNextVisit = Random.Range(36, 48);
            } else {
                hoursUntilNextVisit = Random.Range(4, 8);
            }

            EventManager.AddEventListener("time-passes", OnTimePasses);

            EventManager.AddEventListener("went-shopping", () => dwellerIsGone = true);
            EventManager.AddEventListener("returned-from-shopping", () => dwellerIsGone = false);
        }

        public void Enter() {
            int affection = AllTheThings.main.counters["sam-affection"];
            // Affection 3 rolls 0 to 5, so a gift comes on 0, 1 or 2, half the time. Affection 10
            // rolls 0 to 11, so a gift comes on 0 to 9. Without met-sam there is never a gift.
            int giftRoll = Random.Range(0, Mathf.Max(6, affection + 2));
            if(AllTheThings.main.flags["met-sam"] && giftRoll < affection) {
                AllTheThings.main.flags["sam-has-gift"] = true;
            } else {
                // Written on every entry so a gift from an earlier visit doesn't carry over.
                AllTheThings.main.flags["sam-has-gift"] = false;
            }

            hotspot.enabled = true;
            state = State.Arriving;
            // Drops any move still in progress, such as an unfinished walk away, before heading to
            // herePosition.
            manager.ClearMove(false);
            manager.MoveTo(herePosition, () => {
                // Zero makes the first whistle come on the first frame Here if the dweller is far.
                whistleTimeout = 0f;
                state = State.Here;
                waitTime = 2;
            });
        }

        public void Talk() {
            // Only Enter switches the hotspot back on.
            hotspot.enabled = false;
            state = State.Talking;
        }

        public void Leave() {
            // The 22 to 25 hours only count down once the visitor reaches Away.
            PlanNextVisit();
            state = State.Leaving;
            manager.ClearMove(false);
            manager.MoveTo(awayPosition, () => {
                state = State.Away;
            });
        }

        public void Update() {
            switch(state) {
                case State.Arriving: {
                    UpdateArriving();
                    break;
                }
                case State.Here: {
                    UpdateHere();
                    break;
                }
                case State.Talking: {
                    UpdateTalking();
                    break;
                }
                case State.Turning: {
                    UpdateTurning();
                    break;
                }
                case State.Leaving: {
                    UpdateLeaving();
                    break;
                }
                case State.Away: {
                    UpdateAway();
                    break;
                }
            }
        }

        /// <summary>
        /// If the dweller comes within interruptDistance, the walk stops where it is, with the same
        /// setup the arrival callback does.
        /// </summary>
        public void UpdateArriving() {
            float d = Vector3.Distance(transform.position, CraterDweller.main.transform.position);
            if(d < interruptDistance) {
                whistleTimeout = 0f;
                manager.ClearMove(false);
                state = State.Here;
                waitTime = 2;
            }
        }

        public void UpdateHere() {
            {
                Vector3 forward = GeometryUtils.Orthogonal((CraterDweller.main.transform.position - transform.position).normalized);
                float deltaAngle = Vector3.Angle(forward, transform.forward);
                // Small angles are ignored. Past turnDeltaAngle, the following frames are spent in
                // Turning until the manager stops moving.
                if(deltaAngle > turnDeltaAngle) {
                    manager.TurnTo(CraterDweller.main.transform.position);
                    state = State.Turning;
                }
            }

            float d = Vector3.Distance(transform.position, CraterDweller.main.transform.position);
            // Counts down in real seconds only while the dweller is beyond interruptDistance. Each
            // new wait is uniform in whistleTimeoutRange. The countdown pauses during Turning.
            if(d > interruptDistance) {
                whistleTimeout = Mathf.MoveTowards(whistleTimeout, 0f, Time.deltaTime);
                if(whistleTimeout == 0f) {
                    Whistle();
                    whistleTimeout = Mathf.Lerp(whistleTimeoutRange.x, whistleTimeoutRange.y, Random.value);
                }
            }
        }

        public void UpdateTalking() {

        }

        public void UpdateTurning() {
            if(!manager.isMoving) {
                state = State.Here;
            }
        }

        public void UpdateLeaving() {

        }

        public void UpdateAway() {

        }

        public void Whistle() {
            TwentyFourHourDJ.main.PlaySoundCue("whistle-" + whistleNum);

            // Cycles 1, 3, 5, 2, 4. From 1 the increment gives 2, and 2 % 5 + 1 is 3. From 5, 6 %
            // 5 + 1 is 2.
            whistleNum++;
            whistleNum = (whistleNum % 5) + 1;
        }

        public void PlanNextVisit() {
            hoursUntilNextVisit = Random.Range(22, 26);
        }

        private void OnTimePasses() {
            // Hours passing while Arriving, Talking, Turning or Leaving change nothing. With
            // waitTime 2, the visitor leaves on the second event after settling.
            if(state == State.Here) {
                waitTime--;

                if(waitTime <= 0) {
                    Leave();
                }
            } else if(state == State.Away) {
                hoursUntilNextVisit--;

                if(hoursUntilNextVisit <= 0) {
                    if(!dwellerIsGone) {
                        Enter();
                    } else {
                        // A visit due while the dweller is shopping is retried two hours later
                        // instead of dropped.
                        hoursUntilNextVisit = 2;
                    }
                }
            }
        }
    }
}
