// Stand-in for the Unity engine (UnityEngine): ParticleSystem, its main and emission modules, kept as state with a play clock and no particles drawn.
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

            // For a range, the multiplier scales both ends.
            internal float multiplier => constantMax;
            internal MinMaxCurve WithMultiplier(float m) =>
                constantMax == 0 || constantMin == constantMax ? new MinMaxCurve(m) : new MinMaxCurve(constantMin * m / constantMax, m);

            public float Evaluate(float time, float lerp) => Mathf.Lerp(constantMin, constantMax, lerp);
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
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
            public MinMaxCurve startDelay { get => ps.m_StartDelay; set => ps.m_StartDelay = value; }
            public float startDelayMultiplier { get => ps.m_StartDelay.multiplier; set => ps.m_StartDelay = ps.m_StartDelay.WithMultiplier(value); }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value; }
            public float startLifetimeMultiplier { get => ps.m_StartLifetime.multiplier; set => ps.m_StartLifetime = ps.m_StartLifetime.WithMultiplier(value); }
            public MinMaxCurve startSpeed { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value; }
            public float startSpeedMultiplier { get => ps.m_StartSpeed.multiplier; set => ps.m_StartSpeed = ps.m_StartSpeed.WithMultiplier(value); }
            public MinMaxCurve startSize { get => ps.m_StartSize; set => ps.m_StartSize = value; }
            public float startSizeMultiplier { get => ps.m_StartSize.multiplier; set => ps.m_StartSize = ps.m_StartSize.WithMultiplier(value); }
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public float simulationSpeed { get => ps.m_SimulationSpeed; set => ps.m_SimulationSpeed = value; }
            public int maxParticles { get => ps.m_MaxParticles; set => ps.m_MaxParticles = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value; }
            public float rateOverTimeMultiplier { get => ps.m_RateOverTime.multiplier; set => ps.m_RateOverTime = ps.m_RateOverTime.WithMultiplier(value); }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_StartDelay = 0f;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] MinMaxCurve m_StartSize = 1f;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_RateOverTime = 10f;

        // Play clock: set by Play/Stop; until either is called, playOnAwake decides.
        bool m_Touched, m_Playing, m_Paused;
        float m_Elapsed, m_ResumedAt;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // The pre-module properties that the game still uses.
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        public float startSize { get => m_StartSize.constant; set => m_StartSize = value; }
        public float startLifetime { get => m_StartLifetime.constant; set => m_StartLifetime = value; }
        public float startSpeed { get => m_StartSpeed.constant; set => m_StartSpeed = value; }
        public float duration => m_Duration;

        public bool isPlaying { get { Refresh(); return m_Playing && !m_Paused; } }
        public bool isPaused { get { Refresh(); return m_Paused; } }
        public bool isStopped { get { Refresh(); return !m_Playing && !m_Paused; } }
        public bool isEmitting => isPlaying && m_EmissionEnabled;
        public float time { get { Refresh(); return m_Loop ? Mathf.Repeat(Elapsed(), m_Duration) : Math.Min(Elapsed(), m_Duration); } }

        float Elapsed() => m_Playing && !m_Paused ? m_Elapsed + (Time.time - m_ResumedAt) * m_SimulationSpeed : m_Elapsed;

        void Refresh()
        {
            // A system nobody started or stopped plays from the moment it is first looked at, if it plays on awake.
            if (!m_Touched && m_PlayOnAwake && gameObject != null && gameObject.activeInHierarchy) Begin();
            // A one-shot system ends once its last particle, born at the end of its duration, has died.
            if (m_Playing && !m_Loop && Elapsed() >= m_StartDelay.constantMax + m_Duration + m_StartLifetime.constantMax)
            {
                m_Playing = m_Paused = false;
                m_Elapsed = 0f;
            }
        }

        void Begin()
        {
            m_Touched = true;
            if (m_Playing && !m_Paused) return;
            if (!m_Playing) m_Elapsed = 0f;
            m_Playing = true;
            m_Paused = false;
            m_ResumedAt = Time.time;
        }

        void ForSelfAndChildren(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) act(ps);
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { ForSelfAndChildren(withChildren, ps => { ps.Refresh(); ps.Begin(); }); }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            ForSelfAndChildren(withChildren, ps => { ps.m_Touched = true; ps.m_Playing = ps.m_Paused = false; ps.m_Elapsed = 0f; });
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
        public void Emit(int count) { }
    }
}
