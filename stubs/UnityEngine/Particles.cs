/*
 * Stand-in for the Unity engine's ParticleSystem: playing state, emission and the modules the
 * game sets; no particles are simulated or drawn.
 */
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant;
            public float constantMin;
            public float constantMax;
            public float curveMultiplier;
            public AnimationCurve curve;

            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
            /// <summary>
            /// The time and the curve are ignored: TwoConstants gives the midpoint of the two
            /// constants (for example 2 and 4 give 3), and every other mode gives constant.
            /// </summary>
            public float Evaluate(float time) { return mode == ParticleSystemCurveMode.TwoConstants ? (constantMin + constantMax) / 2f : constant; }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
            public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
        }

        public struct MainModule
        {
            internal ParticleSystem m_System;
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            /// <summary>
            /// This auto-property and maxParticles, simulationSpeed and simulationSpace below live
            /// only in the module copy, because every access to main builds a new struct; in Unity
            /// setting them writes through to the system.
            /// </summary>
            public MinMaxCurve startRotation { get; set; }
            public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
            public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
            public bool playOnAwake { get { return m_System.playOnAwake; } set { m_System.playOnAwake = value; } }
            public int maxParticles { get; set; }
            public float simulationSpeed { get; set; }
            public ParticleSystemSimulationSpace simulationSpace { get; set; }
        }

        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem m_System;
            public bool enabled { get { return m_System.m_VelocityEnabled; } set { m_System.m_VelocityEnabled = value; } }
            public MinMaxCurve x { get { return m_System.m_Velocity[0]; } set { m_System.m_Velocity[0] = value; } }
            public MinMaxCurve y { get { return m_System.m_Velocity[1]; } set { m_System.m_Velocity[1] = value; } }
            public MinMaxCurve z { get { return m_System.m_Velocity[2]; } set { m_System.m_Velocity[2] = value; } }
            public ParticleSystemSimulationSpace space { get; set; }
        }

        public struct ForceOverLifetimeModule
        {
            internal ParticleSystem m_System;
            public bool enabled { get { return m_System.m_ForceEnabled; } set { m_System.m_ForceEnabled = value; } }
            public MinMaxCurve x { get { return m_System.m_Force[0]; } set { m_System.m_Force[0] = value; } }
            public MinMaxCurve y { get { return m_System.m_Force[1]; } set { m_System.m_Force[1] = value; } }
            public MinMaxCurve z { get { return m_System.m_Force[2]; } set { m_System.m_Force[2] = value; } }
            public ParticleSystemSimulationSpace space { get; set; }
        }

        public bool playOnAwake = true;
        public bool loop = true;
        public float duration = 5f;
        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_Rate = 10f;
        internal MinMaxGradient m_StartColor = Color.white;
        internal MinMaxCurve m_StartSize = 1f;
        internal MinMaxCurve m_StartSpeed = 5f;
        internal MinMaxCurve m_StartLifetime = 5f;
        internal bool m_VelocityEnabled;
        internal MinMaxCurve[] m_Velocity = new MinMaxCurve[3];
        internal bool m_ForceEnabled;
        internal MinMaxCurve[] m_Force = new MinMaxCurve[3];
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float startedAt;

        public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
        public MainModule main { get { return new MainModule { m_System = this }; } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule { m_System = this }; } }
        public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule { m_System = this }; } }
        public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
        public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
        public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }
        public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
        public float emissionRate { get { return m_Rate.constant; } set { m_Rate = value; } }
        public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }
        public float time { get { return playing ? Time.time - startedAt : 0f; } }
        /// <summary>
        /// No particles exist, so the count is estimated as rate times the time played, capped at
        /// the lifetime and at least 1. For example, rate 10 at 0.25 s gives 2, and rate 10 at 7 s
        /// with a 5 s lifetime gives 50.
        /// </summary>
        public int particleCount { get { return isPlaying && m_EmissionEnabled ? Mathf.Max(1, (int)(m_Rate.constant * Mathf.Min(time, m_StartLifetime.constant))) : 0; } }

        public bool isPlaying { get { return playing && !paused && (loop || Time.time - startedAt < duration + m_StartLifetime.constant); } }
        public bool isStopped { get { return !isPlaying && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isEmitting { get { return isPlaying && m_EmissionEnabled; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            if (!playing || paused) startedAt = Time.time;
            playing = true;
            paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (child != this) child.Play(false);
                }
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            playing = false;
            paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (child != this) child.Stop(false);
                }
            }
        }

        /// <summary>
        /// withChildren is ignored, so child systems keep playing, whereas Unity pauses them by
        /// default.
        /// </summary>
        public void Pause(bool withChildren = true) { paused = true; }
        /// <summary>
        /// Clear, Emit and Simulate do nothing here, and particleCount does not change after them
        /// as it would in Unity.
        /// </summary>
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
    }
}
