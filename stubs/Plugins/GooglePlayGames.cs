// Stand-in for the Google Play Games plug-in (not the real plug-in or service): sign-in succeeds locally;
// reported scores and achievements are kept in memory (under the ids mapped with AddIdMapping) for tests to
// read; the achievements and leaderboard screens print them to standard output.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly Dictionary<string, string> _idMap = new Dictionary<string, string>();

        /// <summary>
        /// The last score reported to each leaderboard (by mapped id).
        /// </summary>
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        /// <summary>
        /// The unlocked achievements (mapped ids), in the order they were unlocked.
        /// </summary>
        public readonly List<string> Achievements = new List<string>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
                }
                return _instance;
            }
        }

        /// <summary>
        /// Makes a new instance: signed out, nothing reported, no id mappings.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// Makes this the platform UnityEngine.Social uses.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        public void AddIdMapping(string fromId, string toId)
        {
            _idMap[fromId] = toId;
        }

        public void SignOut()
        {
            _localUser.authenticated = false;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                Scores[MapId(board)] = score;
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        /// <summary>
        /// Progress 100 (or more) unlocks the achievement.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            string id = MapId(achievementID);
            if (ok && progress >= 100.0 && !Achievements.Contains(id))
            {
                Achievements.Add(id);
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[Google Play Games] Achievements unlocked: " + (Achievements.Count == 0 ? "none" : string.Join(", ", Achievements)));
        }

        public void ShowLeaderboardUI()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, long> score in Scores)
            {
                lines.Add(score.Key + " = " + score.Value);
            }
            Console.WriteLine("[Google Play Games] Leaderboards: " + (lines.Count == 0 ? "none" : string.Join(", ", lines)));
        }

        private string MapId(string id)
        {
            string mapped;
            return id != null && _idMap.TryGetValue(id, out mapped) ? mapped : id;
        }
    }
}
