// Stand-in for the Unity engine (UnityEngine): ParticleSystem with its main and emission modules, kept as state with a play clock and no particles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;

            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }

            public float constant { get => constantMax; set { constantMin = constantMax = value; } }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);

            // A multiplier scales a range as a whole, keeping the ratio of its ends.
            internal MinMaxCurve WithMultiplier(float m) =>
                constantMax == 0 || constantMin == constantMax ? new MinMaxCurve(m) : new MinMaxCurve(constantMin * m / constantMax, m);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;

            public MinMaxGradient(Color color) { colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }

            public Color color { get => colorMax; set { colorMin = colorMax = value; } }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public float startLifetimeMultiplier { get => ps.m_StartLifetime.constantMax; set => ps.m_StartLifetime = ps.m_StartLifetime.WithMultiplier(value); }
            public MinMaxCurve startSize { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public float startSizeMultiplier { get => ps.m_StartSize.constantMax; set => ps.m_StartSize = ps.m_StartSize.WithMultiplier(value); }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] MinMaxCurve m_StartSize = 1f;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] bool m_EmissionEnabled = true;

        // The play clock; a copy starts afresh.
        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Elapsed, m_ResumedAt;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // The properties from before the modules that the game still uses.
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }

        public bool isPlaying { get { Refresh(); return m_Playing && !m_Paused; } }
        public bool isPaused { get { Refresh(); return m_Paused; } }
        public bool isStopped { get { Refresh(); return !m_Playing; } }
        public bool isEmitting => isPlaying && m_EmissionEnabled;
        /// <summary>
        /// Playback position can only be read here. In Unity, time can also be set to move the
        /// system to another position.
        /// </summary>
        public float time => m_Loop ? Mathf.Repeat(Elapsed(), m_Duration) : Math.Min(Elapsed(), m_Duration);

        float Elapsed() => m_Playing && !m_Paused ? m_Elapsed + Time.time - m_ResumedAt : m_Elapsed;

        // A one-shot system ends once its last particle, born at the end of its duration, has died.
        void Refresh()
        {
            if (m_Playing && !m_Loop && Elapsed() >= m_Duration + m_StartLifetime.constantMax)
            {
                m_Playing = m_Paused = false;
                m_Elapsed = 0f;
            }
        }

        // The engine sends these when the object becomes active or inactive.
        void OnEnable() { if (m_PlayOnAwake) Play(false); }
        void OnDisable() { Stop(false); }

        void ForSelfAndChildren(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) act(ps);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            ForSelfAndChildren(withChildren, ps =>
            {
                ps.Refresh();
                if (ps.m_Playing && !ps.m_Paused) return;
                if (!ps.m_Playing) ps.m_Elapsed = 0f;
                ps.m_Playing = true;
                ps.m_Paused = false;
                ps.m_ResumedAt = Time.time;
            });
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            ForSelfAndChildren(withChildren, ps => { ps.m_Playing = ps.m_Paused = false; ps.m_Elapsed = 0f; });
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            ForSelfAndChildren(withChildren, ps =>
            {
                ps.Refresh();
                if (!ps.m_Playing || ps.m_Paused) return;
                ps.m_Elapsed = ps.Elapsed();
                ps.m_Paused = true;
            });
        }

        // No particles are simulated, so there is nothing to clear or emit.
        public void Clear() { }
        public void Clear(bool withChildren) { }
        /// <summary>
        /// Emit ignores its count here. In Unity it spawns that many particles at once, even while
        /// the system is not playing.
        /// </summary>
        public void Emit(int count) { }
    }
}
