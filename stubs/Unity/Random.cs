// Stand-in for Unity's engine (UnityEngine.Random), not the real engine.
// A seedable xorshift128 generator, as Unity's documentation describes. Unlike Unity, the
// generator starts from a fixed seed so that stand-in runs are repeatable; InitState reseeds it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>The seed used until someone calls InitState.</summary>
        internal const int DefaultSeed = 0;

        private static uint s_X, s_Y, s_Z, s_W;

        static Random()
        {
            InitState(DefaultSeed);
        }

        /// <summary>Seeds the generator; the same seed gives the same sequence.</summary>
        public static void InitState(int seed)
        {
            uint s = (uint)seed;
            s_X = s;
            s_Y = s_X * 1812433253u + 1u;
            s_Z = s_Y * 1812433253u + 1u;
            s_W = s_Z * 1812433253u + 1u;
        }

        private static uint NextUInt()
        {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y; s_Y = s_Z; s_Z = s_W;
            s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
            return s_W;
        }

        /// <summary>A float in 0..1, both ends included.</summary>
        private static float NextFloat01() => (NextUInt() & 0x7FFFFFu) / 8388607f;

        /// <summary>A random float in 0..1 (both included).</summary>
        public static float value => NextFloat01();

        /// <summary>A float between minInclusive and maxInclusive (both included).</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = NextFloat01();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        /// <summary>
        /// An int from minInclusive up to but not including maxExclusive; minInclusive when they are
        /// equal. When min is above max the range runs from max (excluded) to min (included).
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
            {
                ulong span = (ulong)((long)maxExclusive - minInclusive);
                return (int)(minInclusive + (long)(NextUInt() % span));
            }
            ulong back = (ulong)((long)minInclusive - maxExclusive);
            return (int)(minInclusive - (long)(NextUInt() % back));
        }

        /// <summary>A random point inside or on a sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 dir = onUnitSphere;
                float r = (float)Math.Pow(NextFloat01(), 1.0 / 3.0);
                return dir * r;
            }
        }

        /// <summary>A random point on the surface of a sphere of radius 1.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);

        /// <summary>A random colour from the given HSV and alpha ranges (each 0..1).</summary>
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color c = Color.HSVToRGB(h, s, v, true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
