// Stand-in for Unity's 3D physics (UnityEngine): Collider, BoxCollider, SphereCollider, RaycastHit, Physics ray casts and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;

        protected Collider() { World3D.Hook(); }

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        /// <summary>World axis-aligned bounds (a turned box counts as the box around its corners).</summary>
        public abstract Bounds bounds { get; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!isActiveAndEnabled || !Hit(ray, out float t, out Vector3 normal) || t > maxDistance) return false;
            hitInfo = new RaycastHit { m_Collider = this, point = ray.GetPoint(t), normal = normal, distance = t };
            return true;
        }

        /// <summary>
        /// Gives the nearest point of the world-axis box around the collider, so for a sphere or a
        /// turned box it can lie off the real surface, whereas Unity returns a point on the shape
        /// itself.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        /// <summary>The ray's entry into the shape; a ray that starts inside does not hit it, as in Unity.</summary>
        internal abstract bool Hit(Ray ray, out float distance, out Vector3 normal);

        internal abstract bool Overlaps(Collider other);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        public override Bounds bounds
        {
            get
            {
                Vector3 h = m_Size * 0.5f;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 local = m_Center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                    Vector3 w = transform.TransformPoint(local);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                Bounds b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }

        /// <summary>
        /// A turned box is hit as the world-axis box around its corners, so rays can strike empty
        /// corner space that Unity, which tests the turned box, would miss; the normal here is then
        /// always a world axis.
        /// </summary>
        internal override bool Hit(Ray ray, out float distance, out Vector3 normal) => World3D.RayBox(ray, bounds, out distance, out normal);

        internal override bool Overlaps(Collider other)
        {
            // Box pairs, and boxes tested from a sphere, use world-axis boxes as well, so turned
            // boxes overlap sooner here than in Unity.
            if (other is SphereCollider s) return s.Overlaps(this);
            return bounds.Intersects(other.bounds);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal Vector3 WorldCenter => transform.TransformPoint(m_Center);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(2 * r, 2 * r, 2 * r)); }
        }

        internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            if (oc.sqrMagnitude <= r * r) return false;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }

        internal override bool Overlaps(Collider other)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            if (other is SphereCollider s)
            {
                float rr = r + s.WorldRadius;
                return (s.WorldCenter - c).sqrMagnitude <= rr * rr;
            }
            return other.bounds.SqrDistance(c) <= r * r;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Every enabled collider on an active object that the ray enters, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Engine.Components<Collider>().ToList())
            {
                if (c == null || !c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
            }
            // Hits are sorted nearest first here, whereas Unity gives RaycastAll results in no set
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
    }

    /// <summary>3D trigger messages: OnTriggerEnter/Stay/Exit(Collider) when a trigger and another collider start, go on, stop overlapping.</summary>
    internal static class World3D
    {
        private static Dictionary<(int, int), (Collider a, Collider b, GameObject goA, GameObject goB)> touching =
            new Dictionary<(int, int), (Collider, Collider, GameObject, GameObject)>();

        internal static void Hook()
        {
            Engine.PhysicsStep -= Step;
            Engine.PhysicsStep += Step;
        }

        private static void Step()
        {
            List<Collider> live = Engine.Components<Collider>().Where(c => c != null && c.isActiveAndEnabled).ToList();
            var found = new Dictionary<(int, int), (Collider a, Collider b, GameObject goA, GameObject goB)>();
            // Pairs are found with no Rigidbody on either side and with no check of the layer
            // collision matrix, whereas Unity needs a Rigidbody on one side and skips ignored
            // layers; this step sends no OnCollision messages and moves nothing.
            if (live.Any(c => c.isTrigger))
            {
                Bounds[] box = live.Select(c => c.bounds).ToArray();
                for (int i = 0; i < live.Count; i++)
                {
                    Collider t = live[i];
                    if (!t.isTrigger) continue;
                    for (int k = 0; k < live.Count; k++)
                    {
                        Collider o = live[k];
                        if (k == i || ReferenceEquals(o.gameObject, t.gameObject) || !box[i].Intersects(box[k])) continue;
                        Collider a = t, b = o;
                        if (a.GetInstanceID() > b.GetInstanceID()) { a = o; b = t; }
                        var key = (a.GetInstanceID(), b.GetInstanceID());
                        if (found.ContainsKey(key) || !t.Overlaps(o)) continue;
                        found[key] = (a, b, a.gameObject, b.gameObject);
                    }
                }
            }

            var before = touching;
            touching = found;
            var sends = new List<((Collider a, Collider b, GameObject goA, GameObject goB), string)>();
            foreach (var kv in found) sends.Add((kv.Value, before.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter"));
            foreach (var kv in before) if (!found.ContainsKey(kv.Key)) sends.Add((kv.Value, "OnTriggerExit"));
            foreach (var (p, msg) in sends)
            {
                if (p.goA != null && p.goA.activeInHierarchy) Engine.Send(p.goA, msg, p.b);
                if (p.goB != null && p.goB.activeInHierarchy) Engine.Send(p.goB, msg, p.a);
            }
        }

        /// <summary>Slab test of a ray against world bounds; a start inside does not count.</summary>
        internal static bool RayBox(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                tExit = Math.Min(tExit, t2);
                if (tEnter > tExit) return false;
            }
            if (axis < 0 || tEnter < 0f) return false;
            distance = tEnter;
            float sign = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) > 0 ? -1f : 1f;
            normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            return true;
        }
    }
}
