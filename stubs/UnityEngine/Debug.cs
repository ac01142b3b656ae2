// Stand-in for Unity's Debug and Gizmos: Debug.Log* write to the console (warnings and errors to
// stderr with a "Warning: "/"Error: " prefix); the Draw*/Gizmos calls draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => false;
        static void Write(string prefix, object message)
        {
            string text = message?.ToString() ?? "Null";
            if (prefix == null) Console.Out.WriteLine(text); else Console.Error.WriteLine(prefix + text);
        }
        public static void Log(object message) => Write(null, message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogFormat(string format, params object[] args) => Write(null, string.Format(format, args));
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
