// Stand-in for the Unity engine's Debug: each message is one line on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }
}
