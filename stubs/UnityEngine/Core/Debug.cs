// Stand-in for the Unity engine: Debug, each log call writes one line to standard output.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object gate = new object();

        static void Write(string prefix, object message)
        {
            string text = (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", "\\n");
            lock (gate) Console.Out.WriteLine(prefix + text);
        }

        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context argument is ignored in this stub, whereas Unity uses it to highlight that
        /// object from the Console entry.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);
        public static void LogException(Exception exception)
        {
            string first = (exception.StackTrace ?? "").Split('\n')[0].Trim();
            Write("[Exception] ", exception.GetType().Name + ": " + exception.Message + (first.Length > 0 ? " (" + first + ")" : ""));
            lock (gate) Console.Error.WriteLine(exception);
        }
    }
}
