// Stand-in for Unity's UnityEngine.Debug: one line per message on standard error; drawing does nothing.
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => LogError(e);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
