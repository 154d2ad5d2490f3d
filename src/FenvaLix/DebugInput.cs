/*
 * An editor-only shortcut that ends the current sub-scene state. It fires when Space is held, or
 * when five or more touches are held for two seconds. wasTouched latches so End runs once per
 * press and rearms only after all input is released.
 */
using UnityEngine;

namespace FenvaLix
{
    public class DebugInput : MonoBehaviour
    {
        private ObjectFSM _fsm;

        public ObjectFSM fsm
        {
            get
            {
                if (!_fsm) { _fsm = GetComponent<ObjectFSM>(); }
                return _fsm;
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        bool wasTouched;
        float touchTime;

        // Update is called once per frame
        void Update()
        {
            // Outside the editor this returns at once, so the later isEditor check is always true
            // when reached.
            if (!Application.isEditor)
            {
                return;
            }

            // Time builds up only while at least five fingers are down, and any drop below five
            // resets it.
            if (Input.touchCount >= 5)
            {
                touchTime += Time.deltaTime;
            }
            else
            {
                touchTime = 0;
            }

            bool keyboard = Application.isEditor && Input.GetKey(KeyCode.Space);

            bool touched = touchTime >= 2f || keyboard;
            // Rearming needs zero touches, not merely fewer than five.
            bool nothingTouched = Input.touchCount == 0 && !keyboard;
            if (!wasTouched && touched)
            {
                // If the current state is not a SubSceneState, the as cast yields null and the End
                // call throws.
                wasTouched = true;
                (fsm.currentState as SubSceneState).End();
            }

            if (nothingTouched)
            {
                wasTouched = false;
            }
        }
    }
}
