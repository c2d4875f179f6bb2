// Stand-in for Unity's player loop: fixed 1/60 s frames of Start, Update, coroutines, triggers, LateUpdate and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static List<GameObject> loading;

        // Forgets every object and saved value, so a test starts from nothing.
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) MarkDestroyed(g);
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            loading = null;
            Time.Reset();
            Input.touches = new Touch[0];
            PlayerPrefs.DeleteAll();
            AudioListener.volume = 1f;
            SceneManagement.SceneManager.Reset();
        }

        internal static void Register(GameObject go)
        {
            go.scene = SceneManagement.SceneManager.current;
            objects.Add(go);
            loading?.Add(go);
        }

        // Objects made while a scene loads wake together once it is built, as a loaded scene's do.
        internal static void Load(Action build)
        {
            List<GameObject> made = loading = new List<GameObject>();
            try { build(); }
            finally { loading = null; }
            foreach (GameObject go in made.Where(g => g.transform.parent == null || !made.Contains(g.transform.parent.gameObject)))
                if (go.activeInHierarchy) Wake(go);
        }

        internal static void Wake(GameObject go)
        {
            if (loading != null || !go.activeInHierarchy || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Wake(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || c.destroyed || loading != null) return;
            if (!b.awoken)
            {
                b.awoken = true;
                b.Invoke("Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) b.Invoke("OnEnable");
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            MonoBehaviour[] live = Behaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    b.Invoke("Start");
                }
            }
            foreach (MonoBehaviour b in live) if (b.started && Alive(b)) b.Invoke("Update");
            StepCoroutines(false);
            // Here physics and triggers run once per frame, after Update, by the frame's scaled
            // time, and FixedUpdate is never called; Unity steps physics in fixed steps before
            // Update and calls FixedUpdate and the trigger messages there.
            Physics.Step(FrameTime * Time.timeScale);
            CheckTriggers();
            foreach (MonoBehaviour b in Behaviours()) if (b.started && Alive(b)) b.Invoke("LateUpdate");
            StepCoroutines(true);
            DestroyDue();
            SceneManagement.SceneManager.Step();
        }

        static MonoBehaviour[] Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static bool Alive(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready = c.waitFor is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (c.waitFor is AsyncOperation op ? op.isDone : !(c.waitFor is Coroutine inner) || inner.done);
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext()) { c.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = top.Current;
                return;
            }
            c.done = true;
        }

        internal static void ScheduleDestroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        static void DestroyDue()
        {
            var due = destroys.Where(d => d.due <= Time.time + 1e-5f).ToList();
            destroys.RemoveAll(d => d.due <= Time.time + 1e-5f);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // A trigger gets OnTriggerEnter, and so does the collider entering it, on a new overlap only.
        static void CheckTriggers()
        {
            // Only bounds overlap counts here: no Rigidbody is needed, and OnTriggerStay and
            // OnTriggerExit are never sent. Unity needs a Rigidbody on one side and sends both.
            Collider[] all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
            {
                foreach (Collider other in all)
                {
                    if (other.gameObject == trigger.gameObject || !trigger.bounds.Intersects(other.bounds)) continue;
                    now.Add((trigger, other));
                    if (touching.Contains((trigger, other))) continue;
                    trigger.gameObject.SendMessage("OnTriggerEnter", other);
                    other.gameObject.SendMessage("OnTriggerEnter", trigger);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            timeScale = 1f;
        }
    }

    public struct Touch { }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed width here; Unity reports the actual screen or window width in pixels.
        /// </summary>
        public static int width = 1080;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints, kept in memory and cleared by Engine.Reset; Unity's PlayerPrefs also hold
        /// floats and strings and are written to disk, so they survive a restart.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteAll() => ints.Clear();
    }

    // The engine's console: what the player would see or hear is written here as a line.
    public static class Debug
    {
        public static Action<string> output = Console.WriteLine;

        public static void Log(object message) => output(message?.ToString());
        public static void LogError(object message) => output("error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
