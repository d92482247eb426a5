// Stand-in for UnityEngine's physics (Unity engine, not available here): rigidbody motion, box/sphere/capsule bounds, trigger messages, raycasts; no collision response.
using System.Collections.Generic;
using Stubs;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public struct RaycastHit
    {
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        /// <summary>Host side: names a layer, as the project's layer table would.</summary>
        public static void SetLayerName(int layer, string name) { s_Layers[name] = layer; }
        public static int NameToLayer(string layerName) { return s_Layers.TryGetValue(layerName, out var l) ? l : -1; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool useGravity = true, isKinematic;

        public Vector3 position { get { return transform.position; } }
        // An impulse on a body of mass 1: the velocity changes by the force.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Treats every body as having mass 1 and ignores the mode, unlike Unity, where an
            // impulse changes the velocity by the force divided by the body's mass.
            if (!isKinematic) velocity += force;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Vector3 center;
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        protected virtual Vector3 LocalSize { get { return Vector3.one; } }
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = Vector3.Scale(LocalSize, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
                // The box keeps the collider's local size and ignores rotation, unlike Unity,
                // where bounds enclose the rotated shape. Spheres and capsules also give their
                // enclosing box here.
                return new Bounds(transform.TransformPoint(center), size);
            }
        }    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        protected override Vector3 LocalSize
        {
            get
            {
                var v = Vector3.one * radius * 2f;
                float h = Mathf.Max(height, radius * 2f);
                if (direction == 0) v.x = h; else if (direction == 1) v.y = h; else v.z = h;
                return v;
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;
        static HashSet<(Collider, Collider)> s_Pairs = new HashSet<(Collider, Collider)>();

        internal static void ResetPairs() { s_Pairs = new HashSet<(Collider, Collider)>(); }

        static List<Collider> Active()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.GetComponents<Collider>()) if (c.enabled) list.Add(c);
            return list;
        }

        /// <summary>One fixed step: rigidbodies move, then trigger pairs are found and their messages sent.</summary>
        internal static void Step(float dt)
        {
            foreach (var go in Engine.LiveObjects())
                foreach (var rb in go.GetComponents<Rigidbody>()) rb.Integrate(dt);
            var colliders = Active();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var p in now) Send(p, s_Pairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in s_Pairs)
                if (!now.Contains(p) && !p.Item1.m_Destroyed && !p.Item2.m_Destroyed) Send(p, "OnTriggerExit");
            s_Pairs = now;
        }

        static void Send((Collider, Collider) pair, string message)
        {
            Deliver(pair.Item1, pair.Item2, message);
            Deliver(pair.Item2, pair.Item1, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            if (self.m_Destroyed || other.m_Destroyed || !self.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.GetComponents<MonoBehaviour>()) Engine.Call(c, message, other);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            var dir = direction.normalized;
            foreach (var c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Hits are tested against the bounds box, not the real sphere or capsule shape. An
                // origin inside a box hits at distance 0, unlike Unity, which does not detect
                // colliders that the ray starts inside.
                if (RayBox(origin, dir, c.bounds, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d };
                }
            }
            return found;
        }

        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) { t = 0f; return false; } continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            t = tmin;
            return tmin <= tmax;
        }
    }
}
