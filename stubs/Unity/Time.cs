// Stand-in for Unity's engine (Time), not the real engine. The frame driver
// (UnityEngine.StandIn.Engine) advances it by a fixed frame time, so runs are repeatable;
// realtimeSinceStartup follows the driver, not the wall clock.
namespace UnityEngine
{
    public class Time
    {
        // Accumulated in double so long runs keep a steady fixed-step rhythm.
        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static double s_UnscaledTime;
        internal static float s_UnscaledDeltaTime;
        internal static double s_FixedTime;
        internal static double s_Realtime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        private static float s_FixedDeltaTime = 0.02f;
        private static float s_TimeScale = 1f;
        private static float s_MaximumDeltaTime = 1f / 3f;

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_Realtime = 0d;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_MaximumDeltaTime = 1f / 3f;
        }

        /// <summary>Game time at the start of this frame (fixedTime inside FixedUpdate).</summary>
        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);

        /// <summary>Scaled frame time (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;

        public static float unscaledTime => (float)s_UnscaledTime;

        public static float unscaledDeltaTime => s_UnscaledDeltaTime;

        public static float fixedDeltaTime
        {
            get => s_FixedDeltaTime;
            set => s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value;
        }

        /// <summary>Longest scaled step one frame may take (frames longer than this are clamped).</summary>
        public static float maximumDeltaTime
        {
            get => s_MaximumDeltaTime;
            set => s_MaximumDeltaTime = value;
        }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        public static int frameCount => s_FrameCount;

        public static float realtimeSinceStartup => (float)s_Realtime;
    }
}
