// Stand-in for UnityEngine.Time (Unity engine): frame time, scaled by timeScale, advanced by the host's frame loop.
namespace UnityEngine
{
    public sealed class Time
    {
        private static float _timeScale = 1f;
        private static float _fixedDeltaTime = 0.02f;

        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        /// <summary>
        /// Moves only when Advance runs, by that frame's unscaled time; in Unity it reads the real
        /// clock and can change within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        internal static float unscaledDeltaTime { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Mathf.Max(0f, value); }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * _timeScale;
            time += deltaTime;
            realtimeSinceStartup += unscaled;
        }

        internal static void Reset()
        {
            _timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }
}
