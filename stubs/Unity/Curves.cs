// Stand-in for Unity's engine (AnimationCurve, Keyframe, WrapMode, Gradient), not the real engine.
// Written from Unity's public documentation: cubic Hermite segments between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's AnimationCurve, Keyframe, WrapMode and Gradient. A curve stores a
    /// time-sorted copy of its keys and picks the pair of keys around the requested time. Times
    /// before the first key or after the last are wrapped by Loop or PingPong, and any other mode
    /// holds the end key's value. A gradient clamps time to 0..1 and reads its colour keys and
    /// alpha keys separately, then joins them into one colour.
    /// </summary>
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    /// <summary>A key of an AnimationCurve: time, value and the tangents on both sides.</summary>
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_InTangent;
        [SerializeField] private float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    /// <summary>A curve of keys evaluated over time (weights are kept but not used).</summary>
    [Serializable]
    public sealed class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] private Keyframe[] m_Keys = new Keyframe[0];
        [SerializeField] private WrapMode m_PreWrapMode = WrapMode.ClampForever;
        [SerializeField] private WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_Keys = copy;
            }
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Length;
            if (count == 0) return 0f;
            if (count == 1) return m_Keys[0].value;

            float first = m_Keys[0].time, last = m_Keys[count - 1].time;
            float span = last - first;
            if (time < first) time = Wrap(time, first, span, m_PreWrapMode);
            else if (time > last) time = Wrap(time, first, span, m_PostWrapMode);

            if (time <= first) return m_Keys[0].value;
            if (time >= last) return m_Keys[count - 1].value;

            int i = 0;
            while (i < count - 2 && time >= m_Keys[i + 1].time) i++;
            return EvaluateSegment(m_Keys[i], m_Keys[i + 1], time);
        }

        private static float Wrap(float time, float first, float span, WrapMode mode)
        {
            if (span <= 0f) return first;
            switch (mode)
            {
                case WrapMode.Loop:
                    return first + Mathf.Repeat(time - first, span);
                case WrapMode.PingPong:
                    return first + Mathf.PingPong(time - first, span);
                default:
                    return time; // clamps to the end keys
            }
        }

        private static float EvaluateSegment(Keyframe a, Keyframe b, float time)
        {
            float dt = b.time - a.time;
            if (dt <= 0f) return a.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value; // stepped

            float s = (time - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_Keys.Length != other.m_Keys.Length || m_PreWrapMode != other.m_PreWrapMode || m_PostWrapMode != other.m_PostWrapMode) return false;
            for (int i = 0; i < m_Keys.Length; i++)
            {
                if (!m_Keys[i].Equals(other.m_Keys[i])) return false;
            }
            return true;
        }

        public override int GetHashCode() => m_Keys.Length.GetHashCode();
    }

    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
        PerceptualBlend = 2,
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>Colour keys and alpha keys evaluated over 0..1. A new gradient is opaque white.</summary>
    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys =
            { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys =
            { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        [SerializeField] private GradientMode m_Mode = GradientMode.Blend;

        public Gradient() { }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = SortColorKeys(colorKeys);
            m_AlphaKeys = SortAlphaKeys(alphaKeys);
        }

        private static GradientColorKey[] SortColorKeys(GradientColorKey[] keys)
        {
            GradientColorKey[] copy = keys == null ? new GradientColorKey[0] : (GradientColorKey[])keys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }

        private static GradientAlphaKey[] SortAlphaKeys(GradientAlphaKey[] keys)
        {
            GradientAlphaKey[] copy = keys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])keys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        private Color EvaluateColor(float t)
        {
            int n = m_ColorKeys.Length;
            if (n == 0) return Color.white;
            if (t <= m_ColorKeys[0].time) return m_ColorKeys[0].color;
            for (int i = 1; i < n; i++)
            {
                GradientColorKey prev = m_ColorKeys[i - 1], next = m_ColorKeys[i];
                if (t <= next.time)
                {
                    if (m_Mode == GradientMode.Fixed) return next.color;
                    float span = next.time - prev.time;
                    float f = span > 0f ? (t - prev.time) / span : 1f;
                    // Every mode other than Fixed, PerceptualBlend included, is blended linearly
                    // in stored colour values here, whereas Unity blends PerceptualBlend in a
                    // perceptual colour space.
                    return Color.LerpUnclamped(prev.color, next.color, f);
                }
            }
            return m_ColorKeys[n - 1].color;
        }

        private float EvaluateAlpha(float t)
        {
            int n = m_AlphaKeys.Length;
            if (n == 0) return 1f;
            if (t <= m_AlphaKeys[0].time) return m_AlphaKeys[0].alpha;
            for (int i = 1; i < n; i++)
            {
                GradientAlphaKey prev = m_AlphaKeys[i - 1], next = m_AlphaKeys[i];
                if (t <= next.time)
                {
                    if (m_Mode == GradientMode.Fixed) return next.alpha;
                    float span = next.time - prev.time;
                    float f = span > 0f ? (t - prev.time) / span : 1f;
                    return prev.alpha + (next.alpha - prev.alpha) * f;
                }
            }
            return m_AlphaKeys[n - 1].alpha;
        }

        public override bool Equals(object o) => o is Gradient g && Equals(g);

        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_Mode != other.m_Mode || m_ColorKeys.Length != other.m_ColorKeys.Length || m_AlphaKeys.Length != other.m_AlphaKeys.Length) return false;
            for (int i = 0; i < m_ColorKeys.Length; i++)
            {
                if (!m_ColorKeys[i].Equals(other.m_ColorKeys[i])) return false;
            }
            for (int i = 0; i < m_AlphaKeys.Length; i++)
            {
                if (!m_AlphaKeys[i].Equals(other.m_AlphaKeys[i])) return false;
            }
            return true;
        }

        public override int GetHashCode() => m_ColorKeys.Length ^ (m_AlphaKeys.Length << 8);
    }
}
