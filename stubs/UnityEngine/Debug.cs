// Stand-in for UnityEngine.Debug, written for this project's host; not Unity's code.
// Log prints `log: <message>` to standard output; errors go to the engine's error list.
using System;
using System.Globalization;

namespace UnityEngine {
    public static class Debug {
        static string Text(object message) {
            if (message == null) return "Null";
            return Convert.ToString(message, CultureInfo.InvariantCulture);
        }

        public static void Log(object message) { Console.Out.WriteLine("log: " + Text(message)); }

        public static void LogWarning(object message) { Console.Out.WriteLine("warning: " + Text(message)); }

        public static void LogError(object message) { Engine.Error(Text(message)); }
    }
}
