// Stand-in for the Unity engine's Application, Screen and Handheld: a 1080x1920 Android phone; opening a URL and vibrating print one line.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("vibrate");
    }
}
