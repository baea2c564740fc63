// Stand-in for Unity's Time: advanced by Engine.Frame in fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameStep = 1d / 30d;
        internal static bool InFixedStep;
        private static float _deltaTime;
        private static float _timeScale = 1f;
        private static double _time, _unscaledTime, _sinceLevelLoad;

        public static float time => (float)_time;
        public static float deltaTime => InFixedStep ? fixedDeltaTime : _deltaTime;
        public static float unscaledTime => (float)_unscaledTime;
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        /// <summary>
        /// Advances in fixed 1/30 s steps with each frame, unlike Unity, where it follows real
        /// elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => (float)_unscaledTime;
        public static float timeSinceLevelLoad => (float)_sinceLevelLoad;
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get => _timeScale;
            set => _timeScale = value < 0f ? 0f : value;
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = (float)FrameStep;
            _deltaTime = (float)(FrameStep * _timeScale);
            _time += (double)FrameStep * _timeScale;
            _unscaledTime += FrameStep;
            _sinceLevelLoad += (double)FrameStep * _timeScale;
        }

        internal static void LevelLoaded() => _sinceLevelLoad = 0d;

        internal static void Reset()
        {
            _time = _unscaledTime = _sinceLevelLoad = 0d;
            unscaledDeltaTime = 0f;
            _deltaTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
            InFixedStep = false;
        }
    }
}
