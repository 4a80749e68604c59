// Stand-in for the Unity engine: Time, advanced by the player loop one fixed step a frame.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static float levelLoadTime;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        // Kept in a double, so that a wait of days still moves it by whole frames.
        static double unscaled;
        public static float unscaledTime => (float)unscaled;
        public static float unscaledDeltaTime { get; private set; }
        // Real time also runs while the player is in the background (PlayerLoop.Background), when no frame runs.
        public static float realtimeSinceStartup => (float)(unscaled + background);
        internal static float background;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaled += step;
            deltaTime = step * scale;
            time += deltaTime;
        }
    }
}
