// Stand-in for UnityEngine.Application, Screen, Cursor and Resolution: the values the game sets are kept.
using System;
using System.IO;

namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        // The folder can be set with the environment variable UNITY_PERSISTENT_DATA_PATH (tests use it).
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static bool quitRequested { get; private set; }
        public static event Action quitting;
        public static void Quit() => Quit(0);
        /// <summary>
        /// exitCode is ignored and the process keeps running; Unity's Quit closes the player, while
        /// here only quitRequested, OnApplicationQuit and the quitting event record the request.
        /// </summary>
        public static void Quit(int exitCode)
        {
            quitRequested = true;
            Lifecycle.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
        }
        /// <summary>
        /// This stub only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
