// Stand-in for Unity's 2D physics (UnityEngine): Collider2D, BoxCollider2D, CircleCollider2D, Collision2D, ContactPoint2D.
using System;

namespace UnityEngine
{
    /// <summary>A collider's world shape at one moment: a circle, or a box turned by its transform's z angle.</summary>
    internal struct Shape2D
    {
        public bool circle;
        public Vector2 center;
        public Vector2 half;   // radius in x for a circle
        public float cos, sin;
        public float minX, minY, maxX, maxY;
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private PhysicsMaterial2D m_Material;

        protected Collider2D() { World2D.Hook(); }

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public PhysicsMaterial2D sharedMaterial { get => m_Material; set => m_Material = value; }
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        public float bounciness => Material()?.bounciness ?? 0f;
        public float friction => Material()?.friction ?? 0.4f;

        public Bounds bounds
        {
            get
            {
                Shape2D s = GetShape();
                float z = transform.position.z;
                return new Bounds(new Vector3((s.minX + s.maxX) / 2f, (s.minY + s.maxY) / 2f, z),
                                  new Vector3(s.maxX - s.minX, s.maxY - s.minY, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Shape2D s = GetShape();
            Vector2 d = point - s.center;
            if (s.circle) return d.sqrMagnitude <= s.half.x * s.half.x;
            float lx = d.x * s.cos + d.y * s.sin, ly = -d.x * s.sin + d.y * s.cos;
            return Math.Abs(lx) <= s.half.x && Math.Abs(ly) <= s.half.y;
        }

        /// <summary>The collider's own material, else its body's (Unity's rule).</summary>
        internal PhysicsMaterial2D Material()
        {
            if (m_Material != null) return m_Material;
            Rigidbody2D rb = attachedRigidbody;
            return rb != null ? rb.sharedMaterial : null;
        }

        internal abstract Vector2 HalfExtents();

        internal Shape2D GetShape()
        {
            Shape2D s = new Shape2D();
            Vector3 c = transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f));
            s.center = new Vector2(c.x, c.y);
            s.half = HalfExtents();
            s.circle = this is CircleCollider2D;
            float a = transform.eulerAngles.z * Mathf.Deg2Rad;
            s.cos = (float)Math.Cos(a);
            s.sin = (float)Math.Sin(a);
            float ex = s.half.x, ey = s.half.y;
            if (!s.circle)
            {
                float ac = Math.Abs(s.cos), asn = Math.Abs(s.sin);
                ex = ac * s.half.x + asn * s.half.y;
                ey = asn * s.half.x + ac * s.half.y;
            }
            s.minX = s.center.x - ex; s.maxX = s.center.x + ex;
            s.minY = s.center.y - ey; s.maxY = s.center.y + ey;
            return s;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private float m_EdgeRadius;

        public Vector2 size { get => m_Size; set => m_Size = value; }
        public float edgeRadius { get => m_EdgeRadius; set => m_EdgeRadius = Math.Max(0f, value); }

        internal override Vector2 HalfExtents()
        {
            Vector3 s = transform.lossyScale;
            // The edge radius is added to each half side, so the corners stay square here, whereas
            // Unity rounds them by that radius; bounds, point tests and contacts all see the
            // square box.
            return new Vector2(Math.Abs(s.x) * m_Size.x / 2f + m_EdgeRadius, Math.Abs(s.y) * m_Size.y / 2f + m_EdgeRadius);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Vector2 HalfExtents()
        {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
        }
    }

    public struct ContactPoint2D
    {
        internal Collider2D m_Collider, m_OtherCollider;

        public Vector2 point { get; internal set; }
        /// <summary>Points from the other object's surface towards the object that receives the message.</summary>
        public Vector2 normal { get; internal set; }
        public float separation { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null;
    }

    /// <summary>What one side of a contact is told: collider, rigidbody, gameObject and transform are the other side's.</summary>
    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts;

        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        /// <summary>
        /// Always true in this stub, whereas Unity reports false when the contact's response has
        /// been turned off, as by an effector.
        /// </summary>
        public bool enabled => true;
        // Unity names the other body's object when there is one, else the other collider's.
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
        public Transform transform => gameObject != null ? gameObject.transform : null;
        public ContactPoint2D[] contacts => (ContactPoint2D[])m_Contacts.Clone();
        public int contactCount => m_Contacts.Length;
        public ContactPoint2D GetContact(int index) => m_Contacts[index];

        public int GetContacts(ContactPoint2D[] contacts)
        {
            int n = Math.Min(contacts.Length, m_Contacts.Length);
            Array.Copy(m_Contacts, contacts, n);
            return n;
        }
    }
}
