// Stand-in for Unity's engine (particle systems), not the real engine.
// Written from Unity's public documentation and from how the project calls it. No particles are
// simulated: a system holds its module values and its play state. Play sets isPlaying; Stop
// clears it; a system whose main module does not loop stops by itself after its duration plus
// its particles' start lifetime (game time).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3,
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4,
    }

    public sealed class ParticleSystem : Component
    {
        // main module
        private MinMaxCurve m_StartSize = 1f;
        private MinMaxCurve m_StartSpeed = 5f;
        private MinMaxCurve m_StartLifetime = 5f;
        private MinMaxCurve m_StartDelay = 0f;
        private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        private float m_Duration = 5f;
        private bool m_Loop = true;
        // emission module
        private MinMaxCurve m_RateOverTime = 10f;
        // shape module
        private float m_ShapeAngle = 25f;
        private float m_ShapeRadius = 1f;
        private float m_ShapeRadiusThickness = 1f;
        private Vector3 m_ShapeRotation = Vector3.zero;
        // play state
        private bool m_Playing;
        private bool m_Alive;
        private float m_PlayTime;
        private float m_StopTime;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public bool isPlaying
        {
            get
            {
                // The automatic stop reads only constantMax of the start delay and start lifetime,
                // whatever mode those curves are in.
                if (m_Playing && !m_Loop && Time.time - m_PlayTime >= m_StartDelay.constantMax + m_Duration + m_StartLifetime.constantMax)
                {
                    m_Playing = false;
                    m_Alive = false;
                }
                return m_Playing;
            }
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (var ps in Targets(withChildren))
            {
                if (ps.isPlaying) continue;
                ps.m_Playing = true;
                ps.m_Alive = true;
                ps.m_PlayTime = Time.time;
            }
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Targets(withChildren))
            {
                bool wasPlaying = ps.isPlaying;
                ps.m_Playing = false;
                ps.m_StopTime = Time.time;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || !wasPlaying) ps.m_Alive = false;
            }
        }

        /// <summary>Removes all particles (the play state stays).</summary>
        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Targets(withChildren))
            {
                if (!ps.m_Playing) ps.m_Alive = false;
            }
        }

        /// <summary>Playing, or stopped less than one start lifetime ago with particles left.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Targets(withChildren))
                if (ps.isPlaying || ps.IsAliveSelf()) return true;
            return false;
        }

        /// <summary>
        /// Stopped particles count as alive for the start lifetime's constantMax in every mode, so
        /// in curve modes it is this field, not the curve, that decides how long IsAlive stays
        /// true. Real Unity particles take their lifetimes from the curve in those modes.
        /// </summary>
        private bool IsAliveSelf() => m_Alive && Time.time - m_StopTime < m_StartLifetime.constantMax;

        private ParticleSystem[] Targets(bool withChildren)
            => withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
            public MinMaxCurve startSpeed { get => m_System.m_StartSpeed; set => m_System.m_StartSpeed = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
            public MinMaxCurve startDelay { get => m_System.m_StartDelay; set => m_System.m_StartDelay = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            /// <summary>
            /// The duration is stored at once even while the system plays. Unity reports an error
            /// when the duration is set on a playing system.
            /// </summary>
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve rateOverTime { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }

            /// <summary>Scales the rate curve; reading gives the curve's constant (its multiplier in curve modes).</summary>
            public float rateOverTimeMultiplier
            {
                get => m_System.m_RateOverTime.Multiplier;
                set { var c = m_System.m_RateOverTime; c.Multiplier = value; m_System.m_RateOverTime = c; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public float angle { get => m_System.m_ShapeAngle; set => m_System.m_ShapeAngle = value; }
            public float radius { get => m_System.m_ShapeRadius; set => m_System.m_ShapeRadius = value; }
            public float radiusThickness { get => m_System.m_ShapeRadiusThickness; set => m_System.m_ShapeRadiusThickness = value; }
            /// <summary>Rotation of the emitter shape, Euler angles in degrees.</summary>
            public Vector3 rotation { get => m_System.m_ShapeRotation; set => m_System.m_ShapeRotation = value; }
        }

        /// <summary>A value given as a constant, two constants, a curve or two curves.</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode m_Mode;
            private float m_CurveMultiplier;
            private AnimationCurve m_CurveMin;
            private AnimationCurve m_CurveMax;
            private float m_ConstantMin;
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_CurveMultiplier = 0f;
                m_CurveMin = null;
                m_CurveMax = null;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float curveMultiplier { get => m_CurveMultiplier; set => m_CurveMultiplier = value; }
            public AnimationCurve curveMin { get => m_CurveMin; set => m_CurveMin = value; }
            public AnimationCurve curveMax { get => m_CurveMax; set => m_CurveMax = value; }

            internal float Multiplier
            {
                get => m_Mode == ParticleSystemCurveMode.Constant || m_Mode == ParticleSystemCurveMode.TwoConstants ? m_ConstantMax : m_CurveMultiplier;
                set
                {
                    if (m_Mode == ParticleSystemCurveMode.Constant) m_ConstantMax = value;
                    else if (m_Mode == ParticleSystemCurveMode.TwoConstants)
                    {
                        float ratio = m_ConstantMax != 0f ? value / m_ConstantMax : 0f;
                        m_ConstantMin = m_ConstantMax != 0f ? m_ConstantMin * ratio : value;
                        m_ConstantMax = value;
                    }
                    else m_CurveMultiplier = value;
                }
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A particle colour, given as one colour.</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            private ParticleSystemGradientMode m_Mode;
            private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_ColorMax = color;
            }

            public ParticleSystemGradientMode mode { get => m_Mode; set => m_Mode = value; }
            public Color color { get => m_ColorMax; set => m_ColorMax = value; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    /// <summary>
    /// This stub adds nothing to Renderer, so members of Unity's particle renderer such as
    /// renderMode do not exist here.
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer { }
}
