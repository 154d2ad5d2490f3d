// The stand-in's player loop (not engine API): one frame of Time.fixedDeltaTime runs Start, FixedUpdate,
// Update, coroutines, Invoke timers, LateUpdate, OnGUI, end-of-frame coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Loop
    {
        internal const float FixedDelta = 0.02f;
        internal static int frameCount;
        internal static float time, deltaTime, fixedTime, unscaledTime, unscaledDelta;
        internal static float timeScale = 1;
        internal static int captureFramerate;
        internal static bool inFixed;

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();

        sealed class InvokeTimer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float at, repeat;
        }

        internal static void Clear()
        {
            frameCount = 0;
            time = deltaTime = fixedTime = unscaledTime = unscaledDelta = 0;
            timeScale = 1;
            captureFramerate = 0;
            inFixed = false;
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            sceneOps.Clear();
        }

        internal static void Step()
        {
            frameCount++;
            unscaledDelta = captureFramerate > 0 ? 1f / captureFramerate : FixedDelta;
            unscaledTime += unscaledDelta;
            deltaTime = unscaledDelta * timeScale;
            time += deltaTime;
            Input.BeginFrame();
            AudioSource.Advance(unscaledDelta);
            UnityEngine.UI.Button.Pointer();
            Physics.Pointer();

            RunStarts();
            // Each frame's delta equals FixedDelta unless captureFramerate or timeScale changes
            // it, so a frame runs exactly one fixed step rather than a real-time count as in
            // Unity; with timeScale 0.5, time grows by 0.01 a frame and FixedUpdate runs every
            // second frame.
            while (fixedTime + FixedDelta <= time + 1e-5f)
            {
                fixedTime += FixedDelta;
                inFixed = true;
                RunStarts();
                Each("FixedUpdate");
                Physics2DWorld.Step(FixedDelta);
                Physics.StepTriggers();
                inFixed = false;
            }
            RunStarts();
            Each("Update");
            NavMeshAgent.StepAll(deltaTime);
            Animation.StepAll(deltaTime);
            Resume(Wait.NextFrame);
            RunInvokes();
            LeanTween.Update(deltaTime);
            foreach (AsyncOperation op in sceneOps.ToArray()) op.Advance();
            RunStarts();
            Each("LateUpdate");
            GUI.BeginFrame();
            // OnGUI is called once per frame here, while Unity calls it once for each GUI event,
            // so at least a layout and a repaint pass.
            Each("OnGUI");
            Resume(Wait.EndOfFrame);
            RunDestroys();
            foreach (AsyncOperation op in sceneOps.ToArray()) op.Complete();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabledFlag && World.IsLive(mb.go) && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
        }

        static void Each(string callback)
        {
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.enabledFlag && World.IsLive(mb.go) && mb.go.activeInHierarchy && Messages.Has(mb, callback))
                    Messages.Call(mb, callback);
        }

        // Coroutines ------------------------------------------------------------------------------

        internal enum Wait { NextFrame, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
        {
            MethodInfo m = null;
            for (Type t = owner.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            int wanted = m.GetParameters().Length, given = hasValue ? 1 : 0;
            if (wanted != given)
            {
                Debug.LogError("Failed to call function " + methodName + " of class " + owner.GetType().Name
                    + "\nCalling function " + methodName + " with " + given + " parameter but the function requires " + wanted + ".");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(owner, hasValue ? new[] { value } : null);
            return StartCoroutine(owner, routine, methodName);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        // Runs a coroutine until it waits on something; nested routines run at once, as the engine does.
        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                co.waitFrame = frameCount;
                co.waitTime = Time.time;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, Wait phase)
        {
            object y = co.waitFor;
            if (y is WaitForEndOfFrame) return phase == Wait.EndOfFrame;
            if (phase != Wait.NextFrame || frameCount <= co.waitFrame) return false;
            if (y is WaitForSeconds s) return time >= co.waitTime + s.seconds;
            if (y is Coroutine other) return other.done;
            if (y is AsyncOperation op) return op.isDone;
            // Any other yielded value, WaitForFixedUpdate included, resumes on the next frame
            // after Update, whereas Unity resumes WaitForFixedUpdate after the physics of the next
            // fixed step.
            return true;
        }

        static void Resume(Wait phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !World.IsLive(co.owner.go) || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (Ready(co, phase)) Advance(co);
            }
        }

        // Invoke --------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeTimer { owner = owner, method = method, at = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || time < i.at) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat;
                else invokes.Remove(i);
                MethodInfo m = Messages.Callback(i.owner.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Messages.Invoke(i.owner, m, null);
            }
        }

        // Destroy -------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float at) { destroys.Add((obj, at)); }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (d.at <= time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = World.Subtree(go).ToList();
                bool live = World.IsLive(go);
                if (live)
                    foreach (GameObject g in all)
                        foreach (Component c in g.components.ToArray())
                            if (g.activeInHierarchy) World.Deactivate(c);
                if (live)
                    foreach (GameObject g in all)
                        foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                            if (mb.awoken) Messages.Call(mb, "OnDestroy");
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    World.objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform does nothing and logs nothing here, unlike Unity, which
                // logs an error.
                if (c is Transform) return;
                if (World.IsLive(c.go) && c.go.activeInHierarchy) World.Deactivate(c);
                if (c is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnDestroy");
                c.go.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                World.behaviours.Remove(mb);
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
            }
            c.EngineDisable();
        }
    }
}
