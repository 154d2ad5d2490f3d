/*
 * Extension methods that run an action later on a MonoBehaviour's coroutine scheduler, either
 * after one frame or after a delay in seconds. The coroutine belongs to that behaviour, so the
 * action is dropped if the behaviour's object is deactivated or destroyed first.
 */
using UnityEngine;
using System.Collections;
using System;

namespace FenvaLix
{

    public static class CoroutineExtensions
    {
        public static void DelayedActionOneFrame(this MonoBehaviour mb, Action action)
        {
            mb.StartCoroutine(DelayedActionOneFrame_Coroutine(action));
        }

        public static IEnumerator DelayedActionOneFrame_Coroutine(Action action)
        {
            // Yielding a plain value resumes the coroutine on the next frame.
            yield return 0;
            action.Invoke();
        }

        public static void DelayedAction(this MonoBehaviour mb, float delay, Action action)
        {
            mb.StartCoroutine(DelayedAction_Coroutine(delay, action));
        }

        public static IEnumerator DelayedAction_Coroutine(float delay, Action action)
        {
            // A zero delay invokes the action at once, inside the StartCoroutine call, without
            // waiting a frame.
            if (delay == 0)
            {
                action.Invoke();
            }
            else
            {
                // WaitForSeconds counts scaled time, so Time.timeScale stretches the delay.
                yield return new WaitForSeconds(delay);
                action.Invoke();
            }
        }
    }
}
