// Stand-in for UnityEngine.Debug: prints to the console (UNITY_LOG=0 silences Log), writes the player's log file
// (Application.consoleLogPath) and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Logging writes to stderr and to the log file. Each context argument is ignored; in Unity it
    /// only highlights the object in the editor.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        private static bool Quiet => Environment.GetEnvironmentVariable("UNITY_LOG") == "0";

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            if (!Quiet || type == LogType.Error || type == LogType.Exception)
                Console.Error.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            string log = Application.consoleLogPath;
            if (log.Length > 0)
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(log));
                System.IO.File.AppendAllText(log, (type == LogType.Log ? "" : type + ": ") + text + Environment.NewLine);
            }
            Application.RaiseLog(text, Environment.StackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        /// <summary>
        /// The condition is the exception's full ToString, unlike Unity's type and message.
        /// </summary>
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
