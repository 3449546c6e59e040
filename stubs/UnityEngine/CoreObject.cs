// Stand-in for the Unity engine's object model: Object, Component, Behaviour and MonoBehaviour
// (messages found by name, coroutines, Invoke). Not the engine: only what the game's code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? ReferenceEquals(this, o) : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            EngineHost.Schedule(Time.time + t, () => EngineHost.DestroyNow(obj));
        }
        /// <summary>
        /// Does nothing in this stub; Unity keeps the object alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) return go;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineHost.Clone(original, parent); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && owner.activeInHierarchy && !destroyed)
                    EngineHost.Message(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal object waitingOn;
        internal Coroutine waiter;
        internal long order;
        internal float resumeAt;
        internal int resumeFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<EngineHost.Invocation> invokes = new List<EngineHost.Invocation>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, new object[0]), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { routine = routine, owner = this, methodName = methodName };
            coroutines.Add(c);
            EngineHost.Advance(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.routine == routine).ToList()) Stop(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Stop(routine); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList()) Stop(c); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) Stop(c); }
        void Stop(Coroutine c) { c.done = true; coroutines.Remove(c); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new EngineHost.Invocation { method = methodName, at = Time.time + time, rate = repeatRate });
        }
        public bool IsInvoking(string methodName) { return invokes.Any(i => i.method == methodName); }
    }
}
