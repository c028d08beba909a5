// Stand-in for Google Play Games (GooglePlayGames) and Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms):
// a local player signs in with the id in env var PLAYER_ID; scores and achievement progress are kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Game Center is not used on this platform; the type only lets `using` compile.
    public class GameCenterPlatform { }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        // Until PlayGamesPlatform.Activate(), this is a platform nobody can sign in to.
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new PlayGamesPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance;

        // Readable by tests: last successfully reported score per leaderboard and progress per achievement.
        public static Dictionary<string, long> reportedScores = new Dictionary<string, long>();
        public static Dictionary<string, double> reportedProgress = new Dictionary<string, double>();

        PlayGamesLocalUser user;

        public PlayGamesPlatform() { user = new PlayGamesLocalUser(this); }

        public ILocalUser localUser { get { return user; } }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config)
        {
            if (Instance == null)
                Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
                Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
                reportedScores[board] = score;
            callback?.Invoke(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
                reportedProgress[achievementID] = progress;
            callback?.Invoke(user.authenticated);
        }

        // Each prints its line, then what the signed-in player has reported: each board's score, each achievement's progress.
        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Social: ShowLeaderboardUI");
            if (user.authenticated)
                foreach (var s in reportedScores) Console.WriteLine("  " + s.Key + ": " + s.Value);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Social: ShowAchievementsUI");
            if (user.authenticated)
                foreach (var p in reportedProgress) Console.WriteLine("  " + p.Key + ": " + p.Value.ToString("0.#", CultureInfo.InvariantCulture) + "%");
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        PlayGamesPlatform platform;

        public PlayGamesLocalUser(PlayGamesPlatform platform) { this.platform = platform; }

        public string id { get; private set; }
        public bool authenticated { get; private set; }

        // Signs in as env var PLAYER_ID; fails when it is unset or empty, or before PlayGamesPlatform is set up.
        public void Authenticate(Action<bool> callback)
        {
            string player = Environment.GetEnvironmentVariable("PLAYER_ID");
            authenticated = platform == PlayGamesPlatform.Instance && !string.IsNullOrEmpty(player);
            id = authenticated ? player : null;
            callback?.Invoke(authenticated);
        }
    }
}
