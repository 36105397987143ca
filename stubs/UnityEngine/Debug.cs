// Stand-in for Unity's Debug and Time (UnityEngine): logs go to the console; time is the game time
// that UnityHost.Frame advances (scaled by timeScale).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)now;
    }
}
