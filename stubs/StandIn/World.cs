// The stand-in's own bookkeeping (not engine API): every live object, the loaded scenes, activation
// and the lifecycle calls that go with it, name lookups and messages by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly int handle = ++nextHandle;
        internal string name;
        internal bool loaded = true;
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
        internal static SceneData activeScene;
        internal static SceneData building;
        // While above zero (a scene or a copy being put together) Awake and OnEnable wait for the sweep.
        internal static int suspend;

        internal static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            loadedScenes.Clear();
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
            activeScene = null;
            building = null;
            suspend = 0;
        }

        internal static void Register(GameObject go)
        {
            if (building == null && activeScene == null)
            {
                activeScene = new SceneData { name = "Untitled" };
                loadedScenes.Add(activeScene);
            }
            go.sceneData = building ?? activeScene;
            objects.Add(go);
        }

        internal static bool IsLive(GameObject go) { return !go.destroyed && !go.isAsset; }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(IsLive).ToList(); }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Subtree(c.go)) yield return g;
        }

        internal static void MakeAsset(GameObject go)
        {
            foreach (GameObject g in Subtree(go)) g.isAsset = true;
        }

        internal static int RootIndex(GameObject go)
        {
            return objects.Where(g => IsLive(g) && g.transform.parentT == null && g.sceneData == go.sceneData).ToList().IndexOf(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (suspend == 0 && !c.go.isAsset && c.go.activeInHierarchy) Activate(c);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || suspend > 0 || go.isAsset) return;
            foreach (GameObject g in Subtree(go).ToList())
                foreach (Component c in g.components.ToArray())
                {
                    if (now && g.activeInHierarchy) Activate(c);
                    else if (!now) Deactivate(c);
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (suspend > 0 || b.go.isAsset || !b.go.activeInHierarchy) return;
            if (b.enabledFlag) Activate(b);
            else Deactivate(b);
        }

        // Awake and OnEnable for everything active in these objects, in order: the end of a scene load or a copy.
        internal static void Sweep(IEnumerable<GameObject> gos)
        {
            foreach (GameObject g in gos.ToList())
                if (IsLive(g) && g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (g.activeInHierarchy) Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                if (!(c is Behaviour b) || b.enabledFlag) c.EngineAwake();
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.onEnableCalled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                c.EngineDisable();
                return;
            }
            if (!mb.go.activeInHierarchy) Loop.StopCoroutines(mb, co => true);
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // GameObject.Find: an active object by name, or by a path "a/b" (a leading "/" starts at a scene root).
        internal static GameObject FindByPath(string path) { return FindByPath(path, false); }

        internal static GameObject FindByPath(string path, bool includeInactive)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in LiveObjects())
            {
                if (g.name != parts[parts.Length - 1] || (!includeInactive && !g.activeInHierarchy)) continue;
                Transform t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentT;
                    ok = t != null && t.go.name == parts[i];
                }
                if (ok && (!rooted || t.parentT == null)) return g;
            }
            return null;
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();

        // An instance method by name with no parameters, declared anywhere up the class chain, any access.
        internal static MethodInfo Callback(Type type, string name)
        {
            if (callbacks.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            callbacks[(type, name)] = m;
            return m;
        }

        internal static bool Has(MonoBehaviour mb, string name) { return Callback(mb.GetType(), name) != null; }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Callback(mb.GetType(), name);
            if (m != null) Invoke(mb, m, null);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                if (result is System.Collections.IEnumerator routine) return mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // The method a message reaches: its name, no parameter or one that takes the value.
        internal static MethodInfo Receiver(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            return null;
        }

        static bool Deliver(GameObject go, string name, object value)
        {
            if (!World.IsLive(go) || !go.activeInHierarchy) return false;
            bool found = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                MethodInfo m = Receiver(mb.GetType(), name, value);
                if (m == null) continue;
                found = true;
                Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return found;
        }

        static void Report(bool found, string name, SendMessageOptions options)
        {
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            Report(Deliver(go, name, value), name, options);
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool found = false;
            foreach (GameObject g in World.Subtree(go).ToList()) found |= Deliver(g, name, value);
            Report(found, name, options);
        }

    }
}
