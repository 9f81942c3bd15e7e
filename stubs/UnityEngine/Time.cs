// Stand-in for the Unity engine (UnityEngine): Time, a fixed-step clock (1/30 s a frame) advanced by EngineHost.Step.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 30f;

        internal static double time_;
        internal static double unscaledTime_;
        internal static int frameCount_;
        static float timeScale_ = 1f;

        public static float time { get { return (float)time_; } }
        public static float unscaledTime { get { return (float)unscaledTime_; } }
        public static float deltaTime { get { return frameCount_ == 0 ? 0f : FrameStep * timeScale_; } }
        public static float unscaledDeltaTime { get { return frameCount_ == 0 ? 0f : FrameStep; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// The setter ignores its value and the getter always gives the fixed frame step, unlike
        /// Unity, which stores the assigned fixed timestep and uses it.
        /// </summary>
        public static float fixedDeltaTime { get { return FrameStep; } set { } }
        public static float fixedTime { get { return (float)time_; } }
        public static float timeSinceLevelLoad { get { return (float)(time_ - levelLoadTime); } }
        // Real time is the fixed clock too, so that runs repeat exactly.
        public static float realtimeSinceStartup { get { return (float)unscaledTime_; } }
        public static int frameCount { get { return frameCount_; } }
        public static float timeScale { get { return timeScale_; } set { timeScale_ = value < 0f ? 0f : value; } }

        internal static double levelLoadTime;

        internal static void Advance()
        {
            frameCount_++;
            unscaledTime_ = unscaledTime_ + FrameStep;
            time_ = time_ + (double)FrameStep * timeScale_;
        }

        internal static void Reset()
        {
            time_ = 0; unscaledTime_ = 0; frameCount_ = 0; timeScale_ = 1f; levelLoadTime = 0; Input.tapFrame = Input.downFrame = Input.upFrame = -1; Input.pointer = Vector3.zero;
        }
    }
}
