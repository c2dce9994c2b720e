// Engine stand-in: UnityEngine.Debug, writing to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Writes to the standard console instead of Unity's log, and the context arguments below
        /// are ignored.
        /// </summary>
        static void Write(LogType type, object message)
        {
            string line = (type == LogType.Log ? "" : type + ": ") + message;
            Console.WriteLine(line);
            Application.Logged(message?.ToString(), type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
