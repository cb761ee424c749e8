// Stand-in for Unity (UnityEngine): Time, advanced by Engine.Step
namespace UnityEngine {
    public sealed class Time {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        internal static bool inFixedStep;
        static float dtScaled, dtUnscaled, scale = 1f;

        public static float time { get { return inFixedStep ? (float)fixedTimeD : (float)timeD; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : dtScaled; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float unscaledDeltaTime { get { return dtUnscaled; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt) {
            frameCount++;
            dtUnscaled = dt;
            // The frame step is not capped, unlike Unity, which limits deltaTime to
            // maximumDeltaTime.
            dtScaled = dt * scale;
            unscaledTimeD += dt;
            timeD += dtScaled;
        }

        internal static void Reset() {
            timeD = unscaledTimeD = fixedTimeD = 0;
            dtScaled = dtUnscaled = 0;
            scale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; inFixedStep = false;
        }
    }
}
