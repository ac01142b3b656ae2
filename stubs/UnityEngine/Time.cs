// Stand-in for Unity's Time: a virtual clock advanced only by EngineLoop (1/60 s a frame, scaled
// by timeScale); inside FixedUpdate deltaTime is fixedDeltaTime, as in Unity. Nothing reads the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static bool m_InFixed;
        static float s_DeltaTime;
        static float s_Time;
        public static float time { get { return m_InFixed ? fixedTime : s_Time; } private set { s_Time = value; } }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime => m_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++; unscaledDeltaTime = dt; unscaledTime += dt;
            s_DeltaTime = dt * timeScale; s_Time += s_DeltaTime;
        }
        internal static void ResetClock()
        {
            time = unscaledTime = unscaledDeltaTime = s_DeltaTime = fixedTime = 0; frameCount = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f; m_InFixed = false;
        }
    }
}
