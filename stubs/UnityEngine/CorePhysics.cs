// Stand-in for the Unity engine's physics: colliders whose overlaps send OnTriggerEnter/OnTriggerExit(Collider)
// to the MonoBehaviours of both objects each frame; no rigid-body simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        static int nextId;
        internal readonly int id = nextId++;
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal virtual bool Touches(Collider other) { return false; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }
        internal override bool Touches(Collider other)
        {
            if (other is SphereCollider s) return Vector3.Distance(WorldCenter, s.WorldCenter) <= WorldRadius + s.WorldRadius;
            if (!(other is BoxCollider)) return false;
            Bounds b = other.bounds;
            Vector3 c = WorldCenter;
            Vector3 closest = new Vector3(Mathf.Clamp(c.x, b.min.x, b.max.x), Mathf.Clamp(c.y, b.min.y, b.max.y), Mathf.Clamp(c.z, b.min.z, b.max.z));
            return Vector3.Distance(c, closest) <= WorldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p); max = Vector3.Max(max, p);
                }
                Bounds b = new Bounds(); b.SetMinMax(min, max);
                return b;
            }
        }
        internal override bool Touches(Collider other)
        {
            if (other is SphereCollider) return other.Touches(this);
            if (!(other is BoxCollider)) return false;
            Bounds a = bounds, b = other.bounds;
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }
    }

    /// <summary>
    /// Takes no part in overlaps here, since Physics.Step leaves every MeshCollider out; Unity's
    /// MeshCollider collides through its mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        /// <summary>
        /// Both force methods do nothing here; Unity applies them to the body in its physics
        /// simulation.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddTorque(Vector3 torque, ForceMode mode) { }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        internal static void Step()
        {
            List<Collider> live = EngineHost.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !(c is MeshCollider)).ToList();
            HashSet<Collider> alive = new HashSet<Collider>(live);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Neither isTrigger nor any Rigidbody is checked, so any two overlapping
                    // colliders get the trigger messages; Unity sends them only when one collider
                    // is a trigger and at least one of the objects has a Rigidbody.
                    if (a.gameObject == b.gameObject || !a.Touches(b)) continue;
                    var pair = a.id < b.id ? (a, b) : (b, a);
                    now.Add(pair);
                    if (!touching.Contains(pair)) Notify(pair, "OnTriggerEnter");
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && alive.Contains(pair.Item1) && alive.Contains(pair.Item2)) Notify(pair, "OnTriggerExit");
            touching = now;
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            EngineHost.Send(pair.a.gameObject, message, new object[] { pair.b });
            if (!pair.b.destroyed && pair.b.gameObject.activeInHierarchy) EngineHost.Send(pair.b.gameObject, message, new object[] { pair.a });
        }
    }
}
