// Stand-in for UnityEngine.Time (Unity engine): simulated time. Each frame moves one fixed step of
// 0.02 s (50 frames a second) of unscaled time, scaled by timeScale for game time; FixedUpdate
// runs once per 0.02 s of scaled time (fixedDeltaTime).
namespace UnityEngine
{
    public static class Time
    {
        internal const float k_FrameStep = 0.02f;

        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static double s_FixedAccumulator;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixed;
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;

        public static float time
        {
            get { return (float)(s_InFixed ? s_FixedTime : s_Time); }
        }

        public static float deltaTime
        {
            get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - s_LevelLoadTime); }
        }

        internal static void AdvanceFrame()
        {
            s_FrameCount++;
            // Every frame advances by exactly k_FrameStep of unscaled time, whatever the real time
            // between frames, unlike Unity, which measures the elapsed wall-clock time.
            s_UnscaledDeltaTime = k_FrameStep;
            s_UnscaledTime += k_FrameStep;
            s_DeltaTime = k_FrameStep * s_TimeScale;
            s_Time += s_DeltaTime;
            s_FixedAccumulator += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_FixedTime = 0;
            s_FixedAccumulator = 0;
            s_LevelLoadTime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixed = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }
}
