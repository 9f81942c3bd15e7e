// Stand-in for the Unity engine (UnityEngine): Debug, logging to standard output.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        /// <summary>
        /// The context object is ignored, where Unity uses it to point the editor at that object.
        /// </summary>
        static void Write(string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            if (level.Length > 0) text = level + ": " + text;
            Console.WriteLine(text);
        }

        public static void Log(object message) { Write("", message, null); }
        public static void Log(object message, Object context) { Write("", message, context); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args), null); }
        public static void LogWarning(object message) { Write("Warning", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args), null); }
        public static void LogError(object message) { Write("Error", message, null); }
        public static void LogError(object message, Object context) { Write("Error", message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args), null); }
        public static void LogException(Exception exception) { Write("Exception", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }

        public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message, null); }

        /// <summary>
        /// The drawing calls and Break do nothing here; Unity draws the lines in the Scene view and
        /// pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
