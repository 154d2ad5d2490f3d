/*
 * Slides a set of parts between their rest and open positions. Open and Close only set the shared
 * target to 1 or 0. Each frame, every slider eases its own progress toward that target through
 * Maths.AccelerateTowards, with the speed cap scaled by its speed. Its local position becomes the
 * position recorded in Awake plus positionOffset times the progress.
 */
using System;
using UnityEngine;

namespace Neighbor {
    public class CraterSliders : MonoBehaviour {
        [Serializable]
        public class Slider {
            public Transform transform;
            public Vector3 positionOffset;
            public float speed;

            [NonSerialized]
            public float time;
            [NonSerialized]
            public float timeVelocity;
            [NonSerialized]
            public Vector3 initialPosition;
        }

        [NonSerialized]
        public float timeTarget;
        public Slider[] sliders;
        public float acceleration;
        public float maxSpeed;
        
        public void Open() {
            timeTarget = 1f;
        }

        public void Close() {
            timeTarget = 0f;
        }

        public void Awake() {
            foreach(Slider slider in sliders) {
                // The rest position is the one set in the scene, captured before any Update moves
                // it.
                slider.initialPosition = slider.transform.localPosition;
            }
        }

        public void Update() {
            foreach(Slider slider in sliders) {
                slider.time = Maths.AccelerateTowards(slider.time, timeTarget, ref slider.timeVelocity, acceleration, maxSpeed * slider.speed);
                // Example: positionOffset (0, 2, 0) at progress 0.25 puts the slider 0.5 units
                // above rest.
                slider.transform.localPosition = slider.initialPosition + slider.positionOffset * slider.time;
            }
        }
    }
}
