// Stand-in for the Unity engine's player loop, driven by the host (the example or a test): scene registry,
// Awake/OnEnable/Start/Update/LateUpdate messages found by name, coroutines, Invoke, trigger physics,
// Destroy, Instantiate as a deep copy, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        internal class Invocation { public string method; public float at; public float rate; }

        static List<GameObject> objects = new List<GameObject>();
        static List<(float at, Action action)> scheduled = new List<(float, Action)>();
        static List<Action> nextFrame = new List<Action>();
        static List<MonoBehaviour> pendingLoad;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear(); scheduled.Clear(); nextFrame.Clear(); pendingLoad = null;
            Time.time = 0f; Time.frameCount = 0;
            Input.Reset();
            Physics.Reset();
            MaxSdkCallbacks.Reset();
            PlayerPrefs.Reload();
        }

        public static void BeginLoad() { pendingLoad = new List<MonoBehaviour>(); }
        public static void EndLoad()
        {
            List<MonoBehaviour> loaded = pendingLoad;
            pendingLoad = null;
            foreach (MonoBehaviour mb in loaded) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAssetRoot = true;
            return go;
        }

        public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => g.inScene).ToList(); }
        public static void NextFrame(Action a) { nextFrame.Add(a); }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds - FrameTime / 2f;
            while (Time.time < end) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in actions) a();
            // Physics is stepped exactly once per frame in this stub, unlike Unity, where physics
            // runs on its own fixed timestep, zero or more times per frame.
            Physics.Step();
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && Runs(mb)) { mb.started = true; Message(mb, "Start"); }
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) Message(mb, "Update");
            StepCoroutines(live, false);
            foreach (MonoBehaviour mb in live) StepInvokes(mb);
            foreach (var s in scheduled.Where(s => s.at <= Time.time).ToList()) { scheduled.Remove(s); s.action(); }
            foreach (MonoBehaviour mb in live) if (mb.started && Runs(mb)) Message(mb, "LateUpdate");
            StepCoroutines(live, true);
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }
        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.inScene).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.gameObject.inScene) return;
            if (pendingLoad != null) pendingLoad.Add(mb);
            else if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (pendingLoad != null) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                bool reached = true;
                for (Transform t = mb.transform; t != go.transform; t = t.parent) reached &= t.gameObject.activeSelf;
                if (!reached) continue;
                if (nowActive) Wake(mb);
                else if (mb.awoken)
                {
                    if (mb.enabled) Message(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            methods[(type, name)] = m;
            return m;
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length > args.Length) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? new object[0] : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }

        internal static void Send(GameObject go, string name, object[] args)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Message(mb, name, args);
        }

        internal static void Schedule(float at, Action a) { scheduled.Add((at, a)); }

        // Runs a coroutine up to its next yield, and notes what it waits on.
        internal static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                c.owner.coroutines.Remove(c);
                // A coroutine waiting on this one resumes as soon as it ends, as in Unity.
                if (c.waiter != null && !c.waiter.done && c.waiter.waitingOn == c) Advance(c.waiter);
                return;
            }
            object current = c.routine.Current;
            c.waitingOn = current;
            c.resumeFrame = Time.frameCount + 1;
            if (current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            else if (current is IEnumerator inner && !(current is CustomYieldInstruction)) c.waitingOn = c.owner.StartCoroutine(inner);
            if (c.waitingOn is Coroutine child) child.waiter = c;
            c.order = ++yields;
        }

        static long yields;

        // Coroutines resume in the order in which they yielded, across all behaviours.
        static void StepCoroutines(List<MonoBehaviour> live, bool endOfFrame)
        {
            foreach (Coroutine c in live.SelectMany(mb => mb.coroutines).OrderBy(c => c.order).ToList())
            {
                if (c.done || (c.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                object w = c.waitingOn;
                if (w is WaitForSeconds && Time.time < c.resumeAt - 1e-5f) continue;
                if (w is Coroutine inner && !inner.done) continue;
                if (w is CustomYieldInstruction cy && cy.keepWaiting) continue;
                if (w == null && Time.frameCount < c.resumeFrame) continue;
                Advance(c);
            }
        }

        static void StepInvokes(MonoBehaviour mb)
        {
            foreach (Invocation i in mb.invokes.ToList())
            {
                if (i.at > Time.time + 1e-5f || mb.destroyed) continue;
                if (i.rate >= 0f) i.at += Mathf.Max(i.rate, FrameTime);
                else mb.invokes.Remove(i);
                Message(mb, i.method);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.awoken && comp.gameObject.inScene)
                {
                    if (mb.enabled && comp.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                    Message(mb, "OnDestroy");
                    mb.StopAllCoroutines();
                    mb.invokes.Clear();
                }
                comp.destroyed = true;
                if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        // Object.Instantiate: a deep copy of a GameObject's hierarchy whose references into the copied
        // hierarchy point at the copies; the copy joins the live scene.
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<MonoBehaviour> load = pendingLoad;
            pendingLoad = new List<MonoBehaviour>();
            GameObject copy = CopyObject(source, map);
            foreach (var pair in map) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            copy.transform.SetParent(parent, false);
            List<MonoBehaviour> woken = pendingLoad;
            pendingLoad = load;
            if (load != null) load.AddRange(woken);
            else foreach (MonoBehaviour mb in woken) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
            return original is Component ? map[original] as Object : copy;
        }

        static GameObject CopyObject(GameObject source, Dictionary<object, object> map)
        {
            // "(Clone)" is appended only when the source has no parent. Unity appends it to the
            // copy's root name even when the source is a child object.
            GameObject copy = new GameObject(source.name + (source.transform.parent == null ? "(Clone)" : ""));
            if (source.transform is RectTransform) copy.transform.BecomeRect();
            copy.tag = source.tag; copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyObject(child.gameObject, map).transform.SetParent(copy.transform, false);
            foreach (Component c in source.components.Skip(1)) Added((Component)map[c]);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                    if (t == typeof(Transform) && (f.Name == "parentTransform" || f.Name == "children")) continue;
                    // The game's own classes copy their serialized fields only, as Unity's Instantiate does.
                    bool serialized = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false);
                    if (t.Assembly != typeof(Object).Assembly && !serialized) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array arr && arr.GetType().GetElementType() is Type et)
            {
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in list) copy.Add(Remap(o, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Each Frame call advances time by exactly FrameTime, and deltaTime is always that
        /// constant. In Unity, both follow real elapsed time, and deltaTime varies from frame to
        /// frame.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FrameTime; } }
        public static int frameCount { get; internal set; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
