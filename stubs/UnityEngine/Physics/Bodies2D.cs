// Stand-in for Unity's 2D physics (UnityEngine): Rigidbody2D, PhysicsMaterial2D and the 2D enums.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private bool m_FreezeRotation;
        [SerializeField] private CollisionDetectionMode2D m_CollisionDetection;
        [SerializeField] private RigidbodyInterpolation2D m_Interpolate;
        [SerializeField] private RigidbodySleepMode2D m_SleepingMode = RigidbodySleepMode2D.StartAwake;
        [SerializeField] private PhysicsMaterial2D m_Material;

        private Vector2 vel;
        private float angVel;
        private Vector2 force;
        private float torque;
        private bool asleep;
        private bool hasMove;
        private Vector2 movePos;
        private bool hasTurn;
        private float moveRot;

        public Rigidbody2D()
        {
            World2D.Hook();
            asleep = m_SleepingMode == RigidbodySleepMode2D.StartAsleep;
        }

        public RigidbodyType2D bodyType { get => m_BodyType; set { m_BodyType = value; if (value == RigidbodyType2D.Static) { vel = Vector2.zero; angVel = 0; } } }
        public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public float mass { get => m_Mass; set => m_Mass = Math.Max(value, 0.0001f); }
        public float drag { get => m_Drag; set => m_Drag = Math.Max(value, 0f); }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = Math.Max(value, 0f); }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public bool freezeRotation { get => m_FreezeRotation; set => m_FreezeRotation = value; }
        public CollisionDetectionMode2D collisionDetectionMode { get => m_CollisionDetection; set => m_CollisionDetection = value; }
        public RigidbodyInterpolation2D interpolation { get => m_Interpolate; set => m_Interpolate = value; }
        public RigidbodySleepMode2D sleepMode { get => m_SleepingMode; set => m_SleepingMode = value; }
        public PhysicsMaterial2D sharedMaterial { get => m_Material; set => m_Material = value; }

        public Vector2 velocity { get => vel; set { if (m_BodyType == RigidbodyType2D.Static) return; vel = value; asleep = false; } }
        /// <summary>Degrees per second, counter-clockwise.</summary>
        public float angularVelocity { get => angVel; set { if (m_BodyType == RigidbodyType2D.Static) return; angVel = value; asleep = false; } }

        public Vector2 position
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
            // The Transform moves at once here. In Unity, setting position moves the body, and the
            // Transform follows only after the next physics step.
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        /// <summary>From the body's colliders; a body without one counts as a unit disc.</summary>
        public float inertia
        {
            // Inertia comes only from the first collider attached to this body, treated as a
            // circle or as a box of its half extents. Unity combines all attached colliders and
            // also lets inertia be set.
            get
            {
                foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
                {
                    if (c.attachedRigidbody != this) continue;
                    Vector2 e = c.HalfExtents();
                    if (c is CircleCollider2D) return Math.Max(0.5f * m_Mass * e.x * e.x, 0.0001f);
                    return Math.Max(m_Mass * (e.x * e.x + e.y * e.y) / 3f, 0.0001f);
                }
                return 0.5f * m_Mass;
            }
        }

        internal bool IsDynamic => m_BodyType == RigidbodyType2D.Dynamic;
        internal float InverseMass => m_BodyType == RigidbodyType2D.Dynamic ? 1f / m_Mass : 0f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) vel += force / m_Mass;
            else this.force += force;
            asleep = false;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) angVel += torque / inertia * Mathf.Rad2Deg;
            else this.torque += torque;
            asleep = false;
        }

        public void MovePosition(Vector2 position) { movePos = position; hasMove = true; asleep = false; }
        public void MoveRotation(float angle) { moveRot = angle; hasTurn = true; asleep = false; }

        public void Sleep() { asleep = true; vel = Vector2.zero; angVel = 0f; force = Vector2.zero; torque = 0f; }
        public void WakeUp() { asleep = false; }
        public bool IsSleeping() => asleep;
        public bool IsAwake() => !asleep;

        internal bool Asleep { get => asleep; set => asleep = value; }

        /// <summary>Applies gravity, forces, drag and pending moves for one step; returns the displacement to make.</summary>
        internal Vector2 Integrate(float dt)
        {
            if (hasMove)
            {
                hasMove = false;
                position = movePos;
            }
            if (hasTurn)
            {
                hasTurn = false;
                rotation = moveRot;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                vel += (Physics2D.gravity * m_GravityScale + force / m_Mass) * dt;
                vel *= 1f / (1f + dt * m_Drag);
                if (torque != 0f) angVel += torque / inertia * Mathf.Rad2Deg * dt;
                angVel *= 1f / (1f + dt * m_AngularDrag);
                if (m_FreezeRotation) angVel = 0f;
            }
            force = Vector2.zero;
            torque = 0f;
            return vel * dt;
        }

        internal void Turn(float dt)
        {
            if (angVel == 0f) return;
            rotation = rotation + angVel * dt;
        }

        internal void SetVelocityRaw(Vector2 v) { vel = v; }
    }
}
