// Plain stand-in of the engine's legacy animation: a clip is blank (a name, a length and its events), an
// Animation holds one state per clip with its weight, time, speed and layer. Each frame an enabled state's
// time advances by its speed; the events of its clip that it passes are sent to the object as messages.
// No bones move.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        internal List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
        public AnimationState animationState { get; internal set; }
    }

    public sealed class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public int layer { get; set; }
        internal List<Transform> mixing = new List<Transform>();

        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return time / clip.length; }
            set { time = value * clip.length; }
        }

        public void AddMixingTransform(Transform mix) { mixing.Add(mix); }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        internal static void StepAll(float dt)
        {
            foreach (Animation a in World.Find(typeof(Animation)).Cast<Animation>().Where(a => a.enabled).ToList())
                foreach (AnimationState s in a.states.Where(s => s.enabled).ToList())
                {
                    float from = s.time;
                    s.time += s.speed * dt;
                    foreach (AnimationEvent e in s.clip.events)
                        if (Passed(e.time, from, s.time, s.clip.length))
                        {
                            e.animationState = s;
                            a.gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
                        }
                }
        }

        // Whether a clip time lies in (from, to], on a looping clip.
        static bool Passed(float at, float from, float to, float length)
        {
            if (to <= from) return false;
            for (float loop = Mathf.Floor(from / length) * length; loop < to; loop += length)
                if (loop + at > from && loop + at <= to) return true;
            return false;
        }
    }
}
