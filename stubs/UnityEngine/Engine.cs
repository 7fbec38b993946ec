// Stand-in for Unity's player loop: scene loading, the order of script calls, coroutines, simulated time and
// prefab instantiation. The host (the example program) drives it a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static float fixedClock;

        /// <summary>Objects made between BeginLoad and EndLoad get Awake and OnEnable only when the load ends, as a scene does.</summary>
        public static void BeginLoad() { loading = true; }
        public static void EndLoad()
        {
            loading = false;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.awoken && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        /// <summary>Takes an object out of the scene: it stays an asset for Instantiate and gets no calls.</summary>
        public static void MakePrefab(GameObject prefab) { prefab.isPrefab = true; }

        /// <summary>Unloads the scene (OnDisable, then every object counts as destroyed) and clears the clock for a fresh load.</summary>
        public static void Reset()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); endOfFrame.Clear();
            Time.Reset(); fixedClock = 0; Physics2D.Reset(); Input.touchList.Clear();
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Collider2D col) Physics2D.colliders.Add(col);
            else if (c is Rigidbody2D body) Physics2D.bodies.Add(body);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (loading) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// <summary>Its object goes inactive or away: OnDisable if it was enabled, and its coroutines stop.</summary>
        internal static void Deactivate(MonoBehaviour mb)
        {
            if (mb.enabled) Send(mb, "OnDisable");
            mb.StopAllCoroutines();
        }

        internal static void ChangeActive(GameObject go, bool value)
        {
            var scripts = go.GetComponentsInChildren<MonoBehaviour>(true);
            bool[] before = scripts.Select(s => s.gameObject.activeInHierarchy).ToArray();
            go.active = value;
            for (int i = 0; i < scripts.Length; i++)
            {
                bool now = scripts[i].gameObject.activeInHierarchy;
                if (now && !before[i]) Activate(scripts[i]);
                else if (!now && before[i] && scripts[i].awoken) Deactivate(scripts[i]);
            }
        }

        /// <summary>Calls a message method by name, private ones included; the most derived one wins.</summary>
        public static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                object result = method.Invoke(mb, args);
                // Any message method that returns an IEnumerator runs as a coroutine here; Unity
                // allows this for Start but not for Awake or Update.
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void SendAll(string message, Func<MonoBehaviour, bool> filter, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && filter(mb)) Send(mb, message, args);
        }
        static bool Running(MonoBehaviour mb) { return mb.started && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>One frame of 1/60 s: Start, fixed steps with physics, Update, coroutines, LateUpdate, OnGUI,
        /// end-of-frame coroutines, then destroys.</summary>
        public static void Frame()
        {
            RenderTexture.active = null;
            // Every frame lasts exactly 1/60 s of unscaled time, whatever the real time, while
            // Unity's frames vary in length.
            Time.Advance(1f / 60f);
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = behaviours.Where(mb => !mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed).ToArray();
                if (pending.Length == 0) break;
                foreach (MonoBehaviour mb in pending)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            while (fixedClock + Time.fixedDeltaTime <= Time.time)
            {
                fixedClock += Time.fixedDeltaTime;
                SendAll("FixedUpdate", Running);
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            SendAll("Update", Running);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                foreach (Coroutine c in mb.coroutines.ToArray())
                    if (!c.done && c.Ready()) Step(c);
            SendAll("LateUpdate", Running);
            GUI.Labels.Clear();
            // OnGUI runs once per frame here, whereas Unity calls it at least twice, for layout
            // and repaint, plus once for each input event.
            SendAll("OnGUI", Running);
            foreach (Coroutine c in endOfFrame.ToArray())
            {
                endOfFrame.Remove(c);
                if (!c.done) Step(c);
            }
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
        }

        public static void Frames(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60f); i < n; i++) Frame();
        }

        public static void Pause(bool paused) { SendAll("OnApplicationPause", mb => mb.gameObject.activeInHierarchy, paused); }

        public static void Quit()
        {
            SendAll("OnApplicationQuit", mb => true);
            PlayerPrefs.Save();
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.SetParent(null, false);
                objects.Remove(go);
            }
            else if (o is MonoBehaviour mb)
            {
                if (mb.awoken && mb.gameObject.activeInHierarchy) Deactivate(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            else if (o is Collider2D col) Physics2D.colliders.Remove(col);
            else if (o is Rigidbody2D body) Physics2D.bodies.Remove(body);
            o.destroyed = true;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.owner.destroyed)
            {
                c.done = true;
                c.owner.coroutines.Remove(c);
                if (c.parent != null && !c.parent.done) Step(c.parent);
                return;
            }
            object wait = c.routine.Current;
            c.wait = wait;
            if (wait is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
            else if (wait is WaitForSecondsRealtime r) c.resumeAt = Time.unscaledTime + r.seconds;
            else if (wait is WaitForEndOfFrame) endOfFrame.Add(c);
            else if (wait is IEnumerator nested) c.wait = c.owner.StartCoroutine(nested);
            if (c.wait is Coroutine child && child != null)
            {
                if (child.done) { Step(c); return; }
                child.parent = c;
            }
        }

        /// <summary>A deep copy of the prefab's hierarchy; references inside the copy point into the copy.</summary>
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>())
                if (!mb.awoken) Activate(mb);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPos = source.transform.localPos;
            copy.transform.localRot = source.transform.localRot;
            copy.transform.localScl = source.transform.localScl;
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType(), false);
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Any field not marked NonSerialized is copied, private ones without
                    // SerializeField included, whereas Unity's Instantiate copies only fields it
                    // serializes, so such private fields keep their defaults there.
                    if (f.IsNotSerialized) continue;
                    object value = f.GetValue(source);
                    if (Copyable(f.FieldType, value, map, out object copied)) f.SetValue(target, copied);
                }
        }

        /// <summary>Values, strings, objects (remapped into the copy) and arrays or lists of them are copied; other
        /// references stay as the new component's own initializer made them.</summary>
        static bool Copyable(Type type, object value, Dictionary<Object, Object> map, out object copied)
        {
            copied = value;
            if (value == null || type.IsValueType || value is string) return true;
            if (value is Object o)
            {
                copied = map.TryGetValue(o, out Object m) ? m : o;
                return true;
            }
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            // Other references, such as instances of serializable classes, are not copied, so the
            // copy keeps its own initializer's value; Unity deep-copies serializable class fields.
            if (element == null || !(element.IsValueType || element == typeof(string) || typeof(Object).IsAssignableFrom(element))) return false;
            var items = ((IEnumerable)value).Cast<object>().Select(v => v is Object ov && map.TryGetValue(ov, out Object mv) ? mv : v).ToList();
            IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
                if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
            copied = list;
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : CustomYieldInstruction
    {
        /// <summary>
        /// Nothing in this stub sets isDone, so a coroutine waiting on a plain AsyncOperation never
        /// resumes, while Unity's operations finish.
        /// </summary>
        public bool isDone { get; protected set; }
        public override bool keepWaiting { get { return !isDone; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal bool done;
        internal Coroutine parent;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        /// <summary>Whether what the coroutine waits for has come, checked once a frame after Update.</summary>
        internal bool Ready()
        {
            if (wait is WaitForSeconds) return Time.time >= resumeAt;
            if (wait is WaitForSecondsRealtime) return Time.unscaledTime >= resumeAt;
            if (wait is WaitForEndOfFrame) return false;
            if (wait is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (wait is Coroutine) return false;
            return true;
        }
    }
}
