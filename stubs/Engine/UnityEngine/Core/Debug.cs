// Stand-in for UnityEngine.Debug: keeps each message in the log the host reads (EngineHost.Log).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static void Write(string kind, object message)
        {
            EngineHost.AddLog(kind + ": " + (message ?? "Null"));
        }

        public static void Log(object message) => Write("Log", message);
        /// <summary>
        /// The context object is dropped, while Unity uses it to tie the message to that object in
        /// the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        /// <summary>
        /// Draws nothing, while Unity shows these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
