// Stand-in for UnityEngine.Time: game time advanced by the host's fixed frame delta.
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta;
        private static bool inFixed;

        /// <summary>
        /// Unlike Unity, stays at frame time during fixed steps rather than giving fixedTime.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta * timeScale;
        public static float unscaledDeltaTime => frameDelta;
        /// <summary>
        /// Frame-stepped here; Unity's reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = unscaledTime = fixedTime = frameDelta = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance(float delta)
        {
            frameDelta = delta;
            frameCount++;
            unscaledTime += delta;
            time += delta * timeScale;
        }

        internal static void BeginFixed()
        {
            inFixed = true;
            fixedTime += fixedDeltaTime;
        }

        internal static void EndFixed() => inFixed = false;
    }
}
