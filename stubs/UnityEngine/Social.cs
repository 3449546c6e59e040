// Stand-in for the Unity engine's Social API and the leaderboard service behind it (each request prints one line),
// and for the namespaces SocialPlatforms (+ .Impl, .GameCenter), SceneManagement and Networking, which the game only names.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[leaderboard] ReportScore " + score + " " + board);
            callback(true);
        }

        public static void ShowLeaderboardUI() => Console.WriteLine("[leaderboard] ShowLeaderboardUI");
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
