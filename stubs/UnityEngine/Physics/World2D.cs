// Stand-in for Unity's 2D physics (UnityEngine): Physics2D settings and the step that moves bodies and sends contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        /// <summary>Closing speeds below this do not bounce, so resting bodies stay at rest.</summary>
        public static float bounceThreshold { get; set; } = 1f;
        public static float defaultContactOffset { get; set; } = 0.01f;

        private static readonly uint[] ignored = new uint[32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            Check(layer1); Check(layer2);
            if (ignore) { ignored[layer1] |= 1u << layer2; ignored[layer2] |= 1u << layer1; }
            else { ignored[layer1] &= ~(1u << layer2); ignored[layer2] &= ~(1u << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            Check(layer1); Check(layer2);
            return (ignored[layer1] & (1u << layer2)) != 0;
        }

        internal static bool Ignores(int layer1, int layer2) =>
            layer1 >= 0 && layer1 < 32 && layer2 >= 0 && layer2 < 32 && (ignored[layer1] & (1u << layer2)) != 0;

        private static void Check(int layer)
        {
            if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException(nameof(layer), "Layer numbers must be between 0 and 31.");
        }
    }

    /// <summary>The 2D step: moves the bodies, pushes dynamic ones out of what they hit, then sends Enter/Stay/Exit.</summary>
    internal static class World2D
    {
        private sealed class Entry
        {
            public Collider2D col;
            public Rigidbody2D body;
            public int layer;
            public bool trigger;
            public float reach;
            public Shape2D shape;
        }

        private struct Touch
        {
            public Collider2D a, b;
            public Rigidbody2D bodyA, bodyB;
            public GameObject goA, goB, bodyGoA, bodyGoB;
            public bool trigger;
            public Vector2 point, normal;   // normal points from b to a
            public float separation;
            public Vector2 relVel;          // a's velocity minus b's
        }

        private static Dictionary<(int, int, bool), Touch> touching = new Dictionary<(int, int, bool), Touch>();
        private static Dictionary<(int, int, bool), Touch> found = new Dictionary<(int, int, bool), Touch>();

        /// <summary>Called by every body and collider; removing first keeps a single subscription.</summary>
        internal static void Hook()
        {
            Engine.PhysicsStep -= Step;
            Engine.PhysicsStep += Step;
        }

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            if (dt <= 0f) return;
            found = new Dictionary<(int, int, bool), Touch>();

            List<Entry> entries = new List<Entry>();
            Dictionary<Rigidbody2D, List<Entry>> own = new Dictionary<Rigidbody2D, List<Entry>>();
            foreach (Collider2D c in Engine.Components<Collider2D>().ToList())
            {
                if (c == null || !c.isActiveAndEnabled) continue;
                Rigidbody2D rb = c.attachedRigidbody;
                if (rb != null && !rb.simulated) continue;
                if (rb != null && rb.bodyType == RigidbodyType2D.Static) rb = null;
                Entry e = new Entry { col = c, body = rb, layer = c.gameObject.layer, trigger = c.isTrigger };
                entries.Add(e);
                if (rb == null) continue;
                if (!own.TryGetValue(rb, out List<Entry> list)) own[rb] = list = new List<Entry>();
                list.Add(e);
            }

            List<Rigidbody2D> bodies = Engine.Components<Rigidbody2D>()
                .Where(b => b != null && b.simulated && b.gameObject.activeInHierarchy && b.bodyType != RigidbodyType2D.Static).ToList();

            // Kinematic bodies go first so that dynamic ones meet them where they are this step.
            foreach (Rigidbody2D b in bodies)
            {
                if (b.IsDynamic) continue;
                Vector2 d = b.Integrate(dt);
                if (d.x != 0f || d.y != 0f) b.position += d;
                b.Turn(dt);
            }

            foreach (Entry e in entries)
            {
                e.shape = e.col.GetShape();
                e.reach = e.body != null ? e.body.velocity.magnitude * dt : 0f;
            }

            foreach (Rigidbody2D b in bodies)
            {
                if (!b.IsDynamic || b.Asleep) continue;
                own.TryGetValue(b, out List<Entry> mine);
                Simulate(b, mine, entries, dt);
            }

            FinalPass(entries);
            Dispatch();
        }

        private static void Simulate(Rigidbody2D body, List<Entry> mine, List<Entry> entries, float dt)
        {
            Vector2 disp = body.Integrate(dt);
            if (mine == null || mine.Count == 0)
            {
                body.position += disp;
                body.Turn(dt);
                return;
            }

            // Sub-steps of at most a quarter of the smallest extent, so nothing thin is skipped over.
            float minExtent = float.MaxValue;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Entry m in mine)
            {
                Shape2D s = m.col.GetShape();
                minExtent = Math.Min(minExtent, 2f * Math.Min(s.half.x, s.half.y));
                minX = Math.Min(minX, s.minX); minY = Math.Min(minY, s.minY);
                maxX = Math.Max(maxX, s.maxX); maxY = Math.Max(maxY, s.maxY);
            }
            minExtent = Math.Max(minExtent, 0.01f);
            float dist = disp.magnitude;
            int steps = Math.Clamp((int)Math.Ceiling(dist / (0.25f * minExtent)), 1, 100);

            // A bounce can send the body back the way it came, so the search box grows on every side.
            float grow = dist + Physics2D.defaultContactOffset;
            List<Entry> near = new List<Entry>();
            foreach (Entry e in entries)
            {
                if (e.body == body) continue;
                float g = grow + e.reach;
                if (e.shape.maxX + g < minX || e.shape.minX - g > maxX || e.shape.maxY + g < minY || e.shape.minY - g > maxY) continue;
                near.Add(e);
            }

            float h = dt / steps;
            for (int i = 0; i < steps; i++)
            {
                body.position += body.velocity * h;
                if (near.Count == 0) continue;
                foreach (Entry m in mine)
                    foreach (Entry o in near)
                        Resolve(body, m, o);
            }
            body.Turn(dt);
        }

        private static void Resolve(Rigidbody2D body, Entry m, Entry o)
        {
            if (Physics2D.Ignores(m.layer, o.layer)) return;
            Shape2D sa = m.col.GetShape(), sb = o.col.GetShape();
            float off = Physics2D.defaultContactOffset;
            if (sa.maxX + off < sb.minX || sb.maxX + off < sa.minX || sa.maxY + off < sb.minY || sb.maxY + off < sa.minY) return;
            Contact(sa, sb, out float sep, out Vector2 n, out Vector2 point);
            bool trigger = m.trigger || o.trigger;
            if (sep >= (trigger ? 0f : off)) return;

            Rigidbody2D other = o.body;
            Vector2 vo = other != null ? other.velocity : Vector2.zero;
            Vector2 rel = body.velocity - vo;
            Record(m, o, trigger, point, n, sep, rel);
            if (trigger) return;

            float ia = body.InverseMass;
            float ib = other != null && other.IsDynamic ? other.InverseMass : 0f;
            float total = ia + ib;
            if (total <= 0f) return;
            if (sep < 0f)
            {
                body.position += n * (-sep * ia / total);
                if (ib > 0f) other.position -= n * (-sep * ib / total);
            }

            float vn = Vector2.Dot(rel, n);
            if (vn >= 0f) return;
            float e = vn < -Physics2D.bounceThreshold ? Math.Max(m.col.bounciness, o.col.bounciness) : 0f;
            float j = -(1f + e) * vn / total;
            Vector2 va = body.velocity + n * (j * ia);
            Vector2 vb = vo - n * (j * ib);

            // Coulomb friction. Spin is not tracked, so a circle is taken to roll after an impact: it loses
            // at most the third of its slip that rolling takes, and then rolls on freely.
            bool rolls = m.col is CircleCollider2D || o.col is CircleCollider2D;
            Vector2 t = rel - n * vn;
            float slip = t.magnitude;
            if (slip > 1e-5f && (!rolls || vn < -Physics2D.bounceThreshold))
            {
                float mu = (float)Math.Sqrt(m.col.friction * o.col.friction);
                float cap = (rolls ? slip / 3f : slip) / total;
                float jt = Math.Min(mu * j, cap);
                Vector2 dir = t / slip;
                va -= dir * (jt * ia);
                vb += dir * (jt * ib);
            }
            body.SetVelocityRaw(va);
            if (ib > 0f) { other.SetVelocityRaw(vb); other.Asleep = false; }
        }

        /// <summary>Pairs that touch after the moves: those with a trigger, or with a dynamic body, when a body is on one side at least.</summary>
        private static void FinalPass(List<Entry> entries)
        {
            float off = Physics2D.defaultContactOffset;
            foreach (Entry e in entries) e.shape = e.col.GetShape();
            List<Entry> sorted = entries.OrderBy(e => e.shape.minX).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                Entry a = sorted[i];
                for (int k = i + 1; k < sorted.Count; k++)
                {
                    Entry b = sorted[k];
                    if (b.shape.minX > a.shape.maxX + off) break;
                    if (a.body == null && b.body == null) continue;
                    if (a.body == b.body) continue;
                    if (b.shape.minY > a.shape.maxY + off || a.shape.minY > b.shape.maxY + off) continue;
                    bool trigger = a.trigger || b.trigger;
                    if (!trigger && !(a.body != null && a.body.IsDynamic) && !(b.body != null && b.body.IsDynamic)) continue;
                    if (Physics2D.Ignores(a.layer, b.layer)) continue;
                    Contact(a.shape, b.shape, out float sep, out Vector2 n, out Vector2 point);
                    if (sep >= (trigger ? 0f : off)) continue;
                    Vector2 va = a.body != null ? a.body.velocity : Vector2.zero;
                    Vector2 vb = b.body != null ? b.body.velocity : Vector2.zero;
                    Record(a, b, trigger, point, n, sep, va - vb);
                }
            }
        }

        /// <summary>Keeps the first contact of a pair in this step, keyed by the two instance ids in order.</summary>
        private static void Record(Entry a, Entry b, bool trigger, Vector2 point, Vector2 n, float sep, Vector2 rel)
        {
            if (a.col.GetInstanceID() > b.col.GetInstanceID())
            {
                Entry s = a; a = b; b = s;
                n = -n; rel = -rel;
            }
            var key = (a.col.GetInstanceID(), b.col.GetInstanceID(), trigger);
            if (found.ContainsKey(key)) return;
            found[key] = new Touch
            {
                a = a.col, b = b.col, bodyA = a.body, bodyB = b.body,
                goA = a.col.gameObject, goB = b.col.gameObject,
                bodyGoA = a.body != null ? a.body.gameObject : null, bodyGoB = b.body != null ? b.body.gameObject : null,
                trigger = trigger, point = point, normal = n, separation = sep, relVel = rel,
            };
        }

        private static void Dispatch()
        {
            Dictionary<(int, int, bool), Touch> before = touching;
            touching = found;
            List<(Touch, string)> sends = new List<(Touch, string)>();
            foreach (var kv in found)
                sends.Add((kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter"));
            foreach (var kv in before)
                if (!found.ContainsKey(kv.Key)) sends.Add((kv.Value, "Exit"));

            foreach ((Touch t, string phase) in sends)
            {
                if (t.trigger)
                {
                    string msg = "OnTrigger" + phase + "2D";
                    Send(t.goA, t.bodyGoA, msg, t.b);
                    Send(t.goB, t.bodyGoB, msg, t.a);
                }
                else
                {
                    string msg = "OnCollision" + phase + "2D";
                    bool exit = phase == "Exit";
                    Send(t.goA, t.bodyGoA, msg, Side(t.b, t.bodyB, t.a, t.bodyA, t.point, t.normal, t.separation, -t.relVel, exit));
                    Send(t.goB, t.bodyGoB, msg, Side(t.a, t.bodyA, t.b, t.bodyB, t.point, -t.normal, t.separation, t.relVel, exit));
                }
            }
        }

        /// <summary>The Collision2D for the side whose collider is 'self'; Unity's exit message carries no contacts.</summary>
        private static Collision2D Side(Collider2D other, Rigidbody2D otherBody, Collider2D self, Rigidbody2D selfBody,
                                        Vector2 point, Vector2 normal, float sep, Vector2 rel, bool exit)
        {
            ContactPoint2D cp = new ContactPoint2D { m_Collider = other, m_OtherCollider = self };
            cp.point = point;
            cp.normal = normal;
            cp.separation = sep;
            cp.relativeVelocity = rel;
            // Each collision here carries one contact point, whereas Unity often reports two, as
            // for a box lying flat on another box's face.
            return new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = otherBody, otherRigidbody = selfBody,
                relativeVelocity = rel,
                m_Contacts = exit ? new ContactPoint2D[0] : new[] { cp },
            };
        }

        private static void Send(GameObject go, GameObject bodyGo, string msg, object arg)
        {
            if (go != null && go.activeInHierarchy) Engine.Send(go, msg, arg);
            if (bodyGo != null && !ReferenceEquals(bodyGo, go) && bodyGo.activeInHierarchy) Engine.Send(bodyGo, msg, arg);
        }

        /// <summary>Signed distance between two shapes (negative when they overlap), the normal from b to a, and a contact point.</summary>
        private static void Contact(in Shape2D a, in Shape2D b, out float sep, out Vector2 n, out Vector2 point)
        {
            if (a.circle && b.circle)
            {
                Vector2 d = a.center - b.center;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : Vector2.up;
                sep = dist - a.half.x - b.half.x;
                point = b.center + n * b.half.x;
            }
            else if (a.circle) CircleBox(a, b, out sep, out n, out point);
            else if (b.circle)
            {
                CircleBox(b, a, out sep, out n, out point);
                n = -n;
            }
            else
            {
                // Boxes meet as their world-axis bounds.
                float ox = Math.Min(a.maxX, b.maxX) - Math.Max(a.minX, b.minX);
                float oy = Math.Min(a.maxY, b.maxY) - Math.Max(a.minY, b.minY);
                float px = (Math.Max(a.minX, b.minX) + Math.Min(a.maxX, b.maxX)) / 2f;
                float py = (Math.Max(a.minY, b.minY) + Math.Min(a.maxY, b.maxY)) / 2f;
                // Turned boxes are compared as their world-axis boxes, so separation, normal and
                // point can differ from Unity's, which follow the turned shapes; the normal here
                // is always a world axis.
                if (ox < oy)
                {
                    sep = -ox;
                    n = new Vector2(a.center.x >= b.center.x ? 1f : -1f, 0f);
                    point = new Vector2(n.x > 0 ? b.maxX : b.minX, py);
                }
                else
                {
                    sep = -oy;
                    n = new Vector2(0f, a.center.y >= b.center.y ? 1f : -1f);
                    point = new Vector2(px, n.y > 0 ? b.maxY : b.minY);
                }
            }
        }

        /// <summary>Circle c against box b, worked in the box's own frame; the normal points from the box to the circle.</summary>
        private static void CircleBox(in Shape2D c, in Shape2D b, out float sep, out Vector2 n, out Vector2 point)
        {
            Vector2 d = c.center - b.center;
            float lx = d.x * b.cos + d.y * b.sin, ly = -d.x * b.sin + d.y * b.cos;
            float hx = b.half.x, hy = b.half.y, r = c.half.x;
            float qx = Math.Clamp(lx, -hx, hx), qy = Math.Clamp(ly, -hy, hy);
            float nx, ny;
            if (qx == lx && qy == ly)
            {
                float dx = hx - Math.Abs(lx), dy = hy - Math.Abs(ly);
                if (dx < dy) { nx = lx >= 0 ? 1f : -1f; ny = 0f; sep = -dx - r; qx = nx * hx; }
                else { nx = 0f; ny = ly >= 0 ? 1f : -1f; sep = -dy - r; qy = ny * hy; }
            }
            else
            {
                float ex = lx - qx, ey = ly - qy;
                float dist = (float)Math.Sqrt(ex * ex + ey * ey);
                nx = ex / dist; ny = ey / dist;
                sep = dist - r;
            }
            n = new Vector2(nx * b.cos - ny * b.sin, nx * b.sin + ny * b.cos);
            point = b.center + new Vector2(qx * b.cos - qy * b.sin, qx * b.sin + qy * b.cos);
        }
    }
}
