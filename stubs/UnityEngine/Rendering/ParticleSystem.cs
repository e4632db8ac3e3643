// Stand-in for UnityEngine.ParticleSystem: draws nothing; keeps its settings and play state over time (playing, stopping while particles live, stopped).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMin = constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled { get { return m_System.m_ShapeEnabled; } set { m_System.m_ShapeEnabled = value; } }
            public float radius { get { return m_System.m_ShapeRadius; } set { m_System.m_ShapeRadius = value; } }
            public float angle { get { return m_System.m_ShapeAngle; } set { m_System.m_ShapeAngle = value; } }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        [SerializeField] private MinMaxGradient m_StartColor = Color.white;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] private bool m_ShapeEnabled = true;
        [SerializeField] private float m_ShapeRadius = 1f;
        [SerializeField] private float m_ShapeAngle = 25f;
        [System.NonSerialized] private bool m_Started;
        [System.NonSerialized] private bool m_Playing;
        [System.NonSerialized] private bool m_Paused;
        [System.NonSerialized] private float m_PlayTime;
        [System.NonSerialized] private float m_PausedAt;
        [System.NonSerialized] private float? m_StopTime;
        [System.NonSerialized] private int m_Emitted;
        [System.NonSerialized] private float m_LastEmit;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        private float Now { get { return m_Paused ? m_PausedAt : Time.time; } }
        private float Lifetime { get { return m_StartLifetime.constantMax / Mathf.Max(m_SimulationSpeed, 0.0001f); } }

        private void AutoStart()
        {
            if (m_Started) return;
            m_Started = true;
            if (m_PlayOnAwake) Begin();
        }

        private void Begin()
        {
            m_Playing = true;
            m_Paused = false;
            m_StopTime = null;
            m_PlayTime = Time.time;
        }

        private bool Emitting
        {
            get
            {
                AutoStart();
                if (!m_Playing || m_StopTime.HasValue) return false;
                return m_Loop || (Now - m_PlayTime) * m_SimulationSpeed < m_Duration;
            }
        }

        private bool Alive
        {
            get
            {
                AutoStart();
                if (!m_Playing) return false;
                if (Emitting) return true;
                float end = m_StopTime ?? (m_PlayTime + m_Duration / Mathf.Max(m_SimulationSpeed, 0.0001f));
                return Now < Mathf.Max(end, m_LastEmit) + Lifetime;
            }
        }

        public bool isPlaying { get { return Alive && !m_Paused; } }
        public bool isEmitting { get { return Emitting && !m_Paused; } }
        public bool isPaused { get { AutoStart(); return m_Paused; } }
        public bool isStopped { get { return !Alive && !m_Paused; } }
        public float time { get { return Alive ? (Now - m_PlayTime) * m_SimulationSpeed % Mathf.Max(m_Duration, 0.0001f) : 0f; } set { m_PlayTime = Now - value / Mathf.Max(m_SimulationSpeed, 0.0001f); } }

        public int particleCount
        {
            get
            {
                if (!Alive) return 0;
                int count = Now - m_LastEmit < Lifetime ? m_Emitted : 0;
                if (m_EmissionEnabled) count += (int)(m_RateOverTime.constantMax * Mathf.Min(Now - (m_StopTime ?? m_PlayTime), Lifetime));
                return Mathf.Clamp(count, 0, m_MaxParticles);
            }
        }

        private ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.m_Started = true;
                if (ps.m_Paused)
                {
                    ps.m_PlayTime += Time.time - ps.m_PausedAt;
                    ps.m_Paused = false;
                }
                else if (!ps.isPlaying || ps.m_StopTime.HasValue)
                {
                    ps.Begin();
                }
            }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.m_Started = true;
                if (!ps.m_Playing) continue;
                ps.m_Paused = false;
                if (!ps.m_StopTime.HasValue) ps.m_StopTime = Time.time;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.Clear(false);
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                if (ps.isPlaying && !ps.m_Paused)
                {
                    ps.m_PausedAt = Time.time;
                    ps.m_Paused = true;
                }
            }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.m_Started = true;
                ps.m_Emitted = 0;
                if (!ps.Emitting)
                {
                    ps.m_Playing = false;
                    ps.m_Paused = false;
                    ps.m_StopTime = null;
                }
            }
        }

        public void Emit(int count)
        {
            AutoStart();
            m_Emitted = (Time.time - m_LastEmit < Lifetime ? m_Emitted : 0) + count;
            m_LastEmit = Time.time;
            if (!m_Playing)
            {
                m_Playing = true;
                m_PlayTime = Time.time;
                m_StopTime = Time.time;
            }
        }

        public bool IsAlive() { return Alive; }
        public bool IsAlive(bool withChildren) { foreach (ParticleSystem ps in Family(withChildren)) if (ps.Alive) return true; return false; }
    }
}
