// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour with their life cycle, Instantiate and Destroy. Only what the project and the
// example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model with a static Engine that a host drives one frame at a time:
    /// GameObjects register as roots, components get their messages through reflection, and
    /// destroyed objects compare equal to null. Step runs Start, Update, coroutines, physics,
    /// animators, LateUpdate and due destroys in that order, and Reset clears every shared list so
    /// the next scene starts empty.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var go = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = Serializer.CloneHierarchy(go, map);
            clone.transform.SetParent(parent, false);
            clone.name = go.name + "(Clone)";
            foreach (var pair in map)
            {
                Serializer.CopyFields(pair.Key, pair.Value, map);
            }
            if (clone.activeInHierarchy) Engine.Wake(clone);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj == null) return;
            Engine.pendingDestroy.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Hierarchy().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }

    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
            foreach (var t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        internal GameObject(GameObject source)
        {
            name = source.name;
            tag = source.tag;
            layer = source.layer;
            activeSelf = source.activeSelf;
        }

        internal void SetTransform(Transform t)
        {
            transform = t;
            components.Add(t);
        }

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (activeInHierarchy && !was) Engine.Wake(this);
            else if (was && !activeInHierarchy) Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Serializer.FillDefaults(c);
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            var list = new List<T>(components.OfType<T>());
            foreach (var child in transform.children)
            {
                list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// No active check is made on the way up, unlike Unity, whose GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                {
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine c)
        {
            if (c != null) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        object wait;
        float until;
        int frame;

        /// <summary>
        /// Only WaitForSeconds, WaitForSecondsRealtime and a Coroutine are waited on, and any other
        /// yielded value resumes on the next frame. Unity instead runs a yielded IEnumerator as a
        /// nested coroutine and waits for it to finish, and it treats WaitForEndOfFrame and
        /// WaitForFixedUpdate by their own timing.
        /// </summary>
        internal bool Ready => wait switch
        {
            WaitForSeconds w => Time.time >= until,
            WaitForSecondsRealtime w => Time.unscaledTime >= until,
            Coroutine c => c.done,
            _ => Engine.frame >= frame,
        };

        internal void Advance()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds ws) until = Time.time + ws.seconds;
            else if (wait is WaitForSecondsRealtime wr) until = Time.unscaledTime + wr.seconds;
            frame = Engine.frame + 1;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The host's side of the engine: the example and the tests step frames and press keys here.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static int frame;
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Destroys every object and resets the clock, so a new scene can be built.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Physics.touching.Clear();
            keysDown.Clear();
            frame = 0;
            QuitRequested = false;
            Time.Reset();
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>
        /// One frame of dt seconds of unscaled time.
        /// </summary>
        public static void Step(float dt)
        {
            frame++;
            Time.Advance(dt);
            var all = Hierarchy().ToList();
            foreach (var mb in Behaviours(all).Where(b => !b.started).ToList())
            {
                if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
            }
            foreach (var mb in Behaviours(all).ToList()) Update(mb, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.done && !c.owner.destroyed && c.Ready) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var mb in Behaviours(all)) mb.coroutines.RemoveAll(c => c.done);
            // Physics moves bodies and sends its enter messages once per frame, after Update and
            // coroutines, using the frame's scaled delta. In Unity, physics steps at fixed time
            // intervals before Update.
            Physics.Simulate(all.Where(g => g.activeInHierarchy).ToList());
            foreach (var a in all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToList())
            {
                if (a.enabled && a.gameObject.activeInHierarchy) a.Tick(Time.unscaledDeltaTime);
            }
            foreach (var mb in Behaviours(all).ToList()) Update(mb, "LateUpdate");
            foreach (var d in pendingDestroy.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            keysDown.Clear();
        }

        static void Update(MonoBehaviour mb, string message)
        {
            if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, message);
        }

        static IEnumerable<MonoBehaviour> Behaviours(List<GameObject> all) => all.SelectMany(g => g.components.OfType<MonoBehaviour>());

        /// <summary>
        /// Every object in hierarchy order: roots in creation order, each followed by its children.
        /// </summary>
        internal static IEnumerable<GameObject> Hierarchy()
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToArray()) Collect(r, list);
            return list;
        }

        static void Collect(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (var c in g.transform.children.ToArray()) Collect(c.gameObject, list);
        }

        internal static void Wake(GameObject root)
        {
            var list = new List<GameObject>();
            Collect(root, list);
            foreach (var g in list)
            {
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) Wake(mb);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// <summary>
        /// Sends OnDisable to what was active under g, whose own activeSelf may already be false.
        /// </summary>
        internal static void Sleep(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
            foreach (var c in g.transform.children.ToArray())
            {
                if (c.gameObject.activeSelf) Sleep(c.gameObject);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                var list = new List<GameObject>();
                Collect(go, list);
                foreach (var g in list)
                {
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (mb.awoken) Send(mb, "OnDestroy");
                        mb.StopAllCoroutines();
                    }
                }
                go.transform.SetParent(null, false);
                roots.Remove(go);
                foreach (var g in list)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    if (mb.awoken) Send(mb, "OnDestroy");
                    mb.StopAllCoroutines();
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Calls a message by name on the most derived declaration, at any access level. An
        /// exception is printed and the caller goes on, as in the engine.
        /// </summary>
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(q => q.Name == message && q.GetParameters().Length == args.Length);
                }
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.destroyed && go.activeInHierarchy) Send(mb, message, arg);
            }
        }
    }
}
