// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        public string name;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent);

        public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.scene = SceneManagement.SceneManager.Persistent;
        }

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal string scene;
        [NonSerialized] Transform _transform;
        bool _activeSelf = true;
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            if (live) Engine.Register(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            // Only the change from inactive to active does anything here. Deactivating calls no
            // OnDisable, unlike Unity, which sends OnDisable to the object's enabled scripts.
            if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && Engine.objects.Contains(this)) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Only an exact name matches in this stub, while Unity's Find also accepts a '/'-separated
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        // Delivers a message to every script on the object, private methods included.
        public void SendMessage(string methodName, params object[] args)
        {
            // A message that no script defines is skipped silently here, whereas Unity's
            // SendMessage logs an error by default when nothing receives it. This stub also passes
            // several arguments, where Unity takes at most one.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                b.Invoke(methodName, args);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject _gameObject;

        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public new string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Setting false calls no OnDisable here, unlike Unity.
                if (value && gameObject.activeInHierarchy && awoken) (this as MonoBehaviour)?.Invoke("OnEnable");
            }
        }

        [NonSerialized] internal bool awoken;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitFor;
        internal bool done;
    }

    public sealed class WaitForEndOfFrame { }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        // Runs a message if the script has it; an IEnumerator result runs as a coroutine, as Start may.
        internal bool Invoke(string name, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null) return false;
            object r;
            // As in Unity, a script's exception is logged and the frame goes on.
            try { r = m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + GetType().Name + "." + name);
                return true;
            }
            if (r is IEnumerator routine) StartCoroutine(routine);
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }
}
