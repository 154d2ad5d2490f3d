// Plain stand-in of the engine's scene management: scenes are built by the code the host registered
// (StandIn.Engine.RegisterScene), loaded alone or additively, at once or asynchronously.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Engine.SceneEntry entry;
        internal LoadSceneMode mode;
        bool ready;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        // Loading takes a few frames; it stops at 0.9 until activation is allowed, as the engine's does.
        internal void Advance()
        {
            if (isDone) return;
            progress = Math.Min(0.9f, progress + 0.3f);
            ready = progress >= 0.9f && allowSceneActivation;
        }

        internal void Complete()
        {
            if (!ready || isDone) return;
            Loop.sceneOps.Remove(this);
            SceneManager.Build(entry, mode);
            progress = 1;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }

        public override bool Equals(object other) { return other is Scene s && s.data == data; }
        public override int GetHashCode() { return data != null ? data.handle : 0; }
    }

    public class SceneManager
    {
        public static int sceneCount { get { return World.loadedScenes.Count; } }

        public static Scene GetActiveScene() { return new Scene(World.activeScene); }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(World.loadedScenes.FirstOrDefault(s => s.name == name));
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.loaded) return false;
            World.activeScene = scene.data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // A child object or a null scene is ignored silently in this stub, unlike Unity, which
            // throws an ArgumentException because only root objects can move between scenes.
            if (scene.data != null && go.transform.parentT == null) go.SetScene(scene.data);
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.Entry(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(Engine.Entry(sceneName), LoadSceneMode.Single); }

        static void LoadScene(Engine.SceneEntry entry, LoadSceneMode mode)
        {
            AsyncOperation op = Start(entry, mode);
            if (op != null) op.progress = 0.9f;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Start(Engine.Entry(sceneName), mode); }

        static AsyncOperation Start(Engine.SceneEntry entry, LoadSceneMode mode)
        {
            if (entry == null) return null;
            AsyncOperation op = new AsyncOperation { entry = entry, mode = mode };
            Loop.sceneOps.Add(op);
            return op;
        }

        // Unloads at once: the scene's objects are destroyed.
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName)
        {
            SceneData data = World.loadedScenes.FirstOrDefault(s => s.name == sceneName);
            if (data == null) return false;
            Unload(data);
            return true;
        }

        static void Unload(SceneData data)
        {
            foreach (GameObject g in World.LiveObjects().Where(g => g.sceneData == data && g.transform.parentT == null).ToList())
                Loop.DestroyNow(g);
            data.loaded = false;
            World.loadedScenes.Remove(data);
            if (World.activeScene == data) World.activeScene = World.loadedScenes.FirstOrDefault();
        }

        // Builds a registered scene in code, as loading its file would: every object first, then Awake and OnEnable.
        internal static void Build(Engine.SceneEntry entry, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in World.loadedScenes.ToList()) Unload(s);
            SceneData data = new SceneData { name = entry.name };
            World.loadedScenes.Add(data);
            if (mode == LoadSceneMode.Single || World.activeScene == null) World.activeScene = data;
            World.building = data;
            World.suspend++;
            try { entry.build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                World.suspend--;
                World.building = null;
            }
            World.Sweep(World.objects.Where(g => g.sceneData == data));
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
                if (World.IsLive(mb.go) && mb.go.activeInHierarchy)
                {
                    var m = Messages.Receiver(mb.GetType(), "OnLevelWasLoaded", entry.buildIndex);
                    if (m != null && m.GetParameters().Length == 1) Messages.Invoke(mb, m, new object[] { entry.buildIndex });
                }
        }
    }
}
