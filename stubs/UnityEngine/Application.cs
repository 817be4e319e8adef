// Stand-in for Unity's Application, Screen, Cursor and Debug. Debug writes to a log file as Unity writes Player.log.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>The project's bundle version (Player Settings); the host may set it.</summary>
        public static string version { get; set; } = "1.0.0";
        public static event Action<string> URLOpened;
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); URLOpened?.Invoke(url); }
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        static readonly object gate = new object();
        /// <summary>The log file (Player.log); the host may point it elsewhere.</summary>
        public static string LogPath = Path.Combine(AppContext.BaseDirectory, "Player.log");
        public static event Action<string, string> Logged;

        static void Write(string level, object message)
        {
            string text = message?.ToString() ?? "Null";
            lock (gate) File.AppendAllText(LogPath, $"[{level}] {text}{Environment.NewLine}");
            Logged?.Invoke(level, text);
        }

        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception e) => Write("Exception", e);
    }
}
