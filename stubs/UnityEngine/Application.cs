// Stand-in for UnityEngine.Application: the data folder (UNITY_PERSISTENT_DATA_PATH points it
// elsewhere), version and platform of this desktop build, OpenURL (prints the address), Quit, and
// the log event that Debug raises.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer = 2, OSXPlayer = 1, LinuxPlayer = 13 }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The player's log file, where the desktop player keeps it (under %AppData%\..\LocalLow); "" when AppData isn't set.</summary>
        public static string consoleLogPath
        {
            get
            {
                string appData = Environment.GetEnvironmentVariable("AppData");
                return string.IsNullOrEmpty(appData) ? "" : Path.GetFullPath(Path.Combine(appData, "..", "LocalLow", companyName, productName, "output_log.txt"));
            }
        }

        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string companyName => "JokerIsland";
        public static string productName => "JokerIsland";
        /// <summary>The build's version (the host sets it, see Host.SetVersion).</summary>
        public static string version { get; internal set; } = "1.0.0";
        public static string unityVersion => "2022.3";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool isMobilePlatform => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>True once Quit was called (the start ends then).</summary>
        public static bool QuitRequested { get; private set; }

        public static event Action quitting;

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ResetQuit() => QuitRequested = false;
    }
}
