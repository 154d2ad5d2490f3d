/*
 * Animates a set of hinged parts between a rest pose and an open pose. Open and Close only set the
 * shared target to 1 or 0. Each frame, every shutter eases its own progress toward that target
 * through Maths.AccelerateTowards, with the speed cap scaled by the shutter's speed. Its local
 * rotation becomes the pose recorded in Awake plus angularOffset times the progress.
 */
using System;
using UnityEngine;

namespace Neighbor {
    public class CraterShutters : MonoBehaviour {
        [Serializable]
        public class Shutter {
            public Transform transform;
            public Vector3 angularOffset;
            public float speed;

            [NonSerialized]
            public float time;
            [NonSerialized]
            public float timeVelocity;
            [NonSerialized]
            public Vector3 initialEulers;
        }

        [NonSerialized]
        public float timeTarget;
        public Shutter[] shutters;
        public float acceleration;
        public float maxSpeed;

        public void Open() {
            timeTarget = 1f;
        }

        public void Close() {
            timeTarget = 0f;
        }

        public void Awake() {
            foreach(Shutter shutter in shutters) {
                // The rest pose is the one set in the scene, captured before any Update moves it.
                shutter.initialEulers = shutter.transform.localEulerAngles;
            }
        }

        public void Update() {
            foreach(Shutter shutter in shutters) {
                shutter.time = Maths.AccelerateTowards(shutter.time, timeTarget, ref shutter.timeVelocity, acceleration, maxSpeed * shutter.speed);
                // Example: angularOffset (0, 90, 0) at progress 0.5 turns the shutter 45 degrees
                // about Y from rest.
                shutter.transform.localEulerAngles = shutter.initialEulers + shutter.angularOffset * shutter.time;
            }
        }
    }
}
