// Stand-in for the Unity engine (UnityEngine): Time, Application, Screen, SleepTimeout,
// QualitySettings and Debug. Time is virtual: each frame is 0.02 s × timeScale (unscaled 0.02 s).
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float fixedTime { get { return (float)Engine.fixedTime; } }
        public static float fixedDeltaTime { get { return Engine.Step; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float unscaledDeltaTime { get { return Engine.Step; } }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static bool isEditor;
        public static bool quitRequested;

        /// <summary>
        /// Only records the URL here; Unity opens it in the browser or mail app.
        /// </summary>
        public static void OpenURL(string url) { Engine.Record("url: " + url); }

        /// Records `quit`; the first call sends OnApplicationQuit to the scene's behaviours.
        public static void Quit()
        {
            Engine.Record("quit");
            if (quitRequested) return;
            quitRequested = true;
            Engine.SendQuit();
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            runInBackground = isEditor = quitRequested = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280×720 here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Record("log: " + message); }
        public static void LogWarning(object message) { Engine.Record("warning: " + message); }
        public static void LogError(object message) { Engine.Record("error: " + message); }
    }
}
