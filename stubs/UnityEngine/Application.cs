// Stands in for UnityEngine.Application (a desktop player, paths from settings), RuntimePlatform and Debug (to the log).
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        static string s_streamingSetting;
        static string s_streaming;

        public static bool isEditor => false;
        /// <summary>
        /// This is always a Windows player, whatever system runs the code, unlike Unity, which
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;

        /// <summary>
        /// The value is only stored and no frame rate is capped.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>STANDIN_PERSISTENT_DATA_PATH, else a folder under the system temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "standin-persistent") : path;
            }
        }

        /// <summary>STANDIN_STREAMING_ASSETS, else the nearest StreamingAssets folder up from the working or app directory.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("STANDIN_STREAMING_ASSETS");
                if (s_streaming == null || setting != s_streamingSetting)
                {
                    s_streamingSetting = setting;
                    s_streaming = string.IsNullOrEmpty(setting) ? FindStreamingAssets() : Path.GetFullPath(setting);
                }
                return s_streaming;
            }
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        static string FindStreamingAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "StreamingAssets");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        }

        /// <summary>
        /// OpenURL and Quit are only logged, so nothing opens and the process keeps running, unlike
        /// Unity's.
        /// </summary>
        public static void OpenURL(string url) => Host.Write("url: " + url);
        public static void Quit() => Host.Write("quit");
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Host.Write("log: " + Text(message));
        public static void LogWarning(object message) => Host.Write("warning: " + Text(message));
        public static void LogError(object message) => Host.Write("error: " + Text(message));
    }
}
