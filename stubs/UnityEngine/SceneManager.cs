// Stand-in for Unity's scene loading: scenes are builders registered by name; an unload takes a frame, a load half a second.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        internal float readyAt;
        internal Action work;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal const string Persistent = "DontDestroyOnLoad";
        const float LoadTime = 0.5f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        internal static string current;

        // The host names each scene it can load, and the code that builds it.
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        internal static void Reset()
        {
            pending.Clear();
            current = null;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                foreach (string other in Engine.objects.Select(g => g.scene).Where(s => s != Persistent).Distinct().ToArray())
                    Unload(other);
            // The scene is built immediately here, whereas Unity completes a LoadScene call during
            // the next frame.
            current = sceneName;
            // An unregistered name throws KeyNotFoundException here, whereas Unity logs an error
            // instead.
            Engine.Load(scenes[sceneName]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Queue(LoadTime, () => LoadScene(sceneName, mode));

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Queue(0f, () => Unload(sceneName));

        static AsyncOperation Queue(float delay, Action work)
        {
            AsyncOperation op = new AsyncOperation { readyAt = Time.unscaledTime + delay, work = work };
            pending.Add(op);
            return op;
        }

        static void Unload(string sceneName)
        {
            foreach (GameObject go in Engine.objects.Where(g => g.scene == sceneName && g.transform.parent == null).ToArray())
                Engine.DestroyNow(go);
        }

        internal static void Step()
        {
            foreach (AsyncOperation op in pending.Where(o => o.readyAt <= Time.unscaledTime + 1e-5f).ToArray())
            {
                pending.Remove(op);
                op.work();
                op.isDone = true;
            }
        }
    }
}
