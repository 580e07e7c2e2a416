// Stand-in for UnityEngine.Time: frame times advanced by EngineLoop.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta, unscaledDelta;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This advances only once per frame by the given delta, unlike Unity, where it reads the
        /// real clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static double realtimeSinceStartupAsDouble => unscaledTime;
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; internal set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            // Unlike Unity's deltaTime, the scaled delta here has no cap from a maximum delta
            // time.
            scaledDelta = dt * timeScale;
            unscaledTime += dt;
            time += scaledDelta;
        }
        internal static void Reset()
        {
            scaledDelta = unscaledDelta = 0; time = unscaledTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}
