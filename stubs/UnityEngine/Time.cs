// Stand-in for Unity's UnityEngine.Time: follows the frames that EngineLoop.Step advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime, s_fixedTime, s_levelLoadTime;
        internal static bool s_inFixedStep;
        static float s_deltaTime, s_unscaledDeltaTime;

        public static float deltaTime => s_inFixedStep ? fixedDeltaTime : s_deltaTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        public static float time => (float)(s_inFixedStep ? s_fixedTime : s_time);
        public static float unscaledTime => (float)s_unscaledTime;
        // Simulated, not the wall clock, so runs are repeatable.
        public static float realtimeSinceStartup => (float)s_unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad => (float)(s_time - s_levelLoadTime);

        internal static void beginFrame(float dt)
        {
            frameCount++;
            s_unscaledDeltaTime = dt;
            // Nothing caps the step by maximumDeltaTime, unlike Unity, which limits deltaTime
            // after a long frame.
            s_deltaTime = dt * timeScale;
            s_unscaledTime += dt;
            s_time += s_deltaTime;
        }

        internal static void reset()
        {
            s_time = s_unscaledTime = s_fixedTime = s_levelLoadTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_inFixedStep = false;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
