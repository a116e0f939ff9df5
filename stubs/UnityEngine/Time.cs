// Stand-in for the Unity engine: Time (simulated; EngineLoop.Step advances it by a fixed frame time).
namespace UnityEngine
{
    public static class Time
    {
        public static int frameCount { get; internal set; }

        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
            deltaTime = 0f;
            fixedDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            timeScale = 1f;
        }

        // One frame: scaled time for time/deltaTime (timeScale 0 freezes them), unscaled for realtimeSinceStartup.
        internal static void Advance(float frameTime)
        {
            frameCount++;
            deltaTime = frameTime * timeScale;
            fixedDeltaTime = frameTime;
            time += deltaTime;
            realtimeSinceStartup += frameTime;
        }
    }
}
