// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) as the Play Games platform
// serves it on Android: sign-in always succeeds; scores and achievements that are reported are kept in memory and
// answered from there, under the ids that PlayGamesPlatform maps them to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }
    public enum UserScope { Global, FriendsOnly }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        DateTime date { get; }
        int rank { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        TimeScope timeScope { get; set; }
        UserScope userScope { get; set; }
        IScore[] scores { get; }
        IScore localUserScore { get; }
        void LoadScores(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        internal class User : ILocalUser
        {
            public string userName { get; set; }
            public string id { get; set; }
            public Texture2D image { get; } = new Texture2D();
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        internal class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
            public DateTime date { get; set; }
            public int rank { get; set; }
        }

        internal class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
        }

        internal class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
            public TimeScope timeScope { get; set; } = TimeScope.AllTime;
            public UserScope userScope { get; set; }
            public IScore[] scores { get; private set; } = new IScore[0];
            public IScore localUserScore { get; private set; }

            /// <summary>
            /// Callbacks here run at once, before the call returns, while the platform answers
            /// later.
            /// </summary>
            public void LoadScores(Action<bool> callback)
            {
                if (!user.authenticated)
                {
                    callback(false);
                    return;
                }
                var since = timeScope == TimeScope.Today ? DateTime.Now.AddDays(-1) : timeScope == TimeScope.Week ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
                var list = Board(id).Where(s => s.date >= since && (userScope == UserScope.Global || s.userID == user.id)).OrderBy(s => s.value).ToList();
                scores = list.Select((s, i) => (IScore)new Score { userID = s.userID, value = s.value, date = s.date, rank = i + 1 }).ToArray();
                localUserScore = scores.FirstOrDefault(s => s.userID == user.id);
                callback(true);
            }
        }

        internal static User user = new User { id = "local", userName = "Player" };
        internal static readonly Dictionary<string, User> users = new Dictionary<string, User>();
        internal static readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();
        internal static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        internal static List<Score> Board(string id)
        {
            id = GooglePlayGames.PlayGamesPlatform.Instance.Map(id);
            if (!boards.TryGetValue(id, out var list)) boards[id] = list = new List<Score>();
            return list;
        }

        // keeps each user's best (lowest) score on a board
        internal static void Keep(string userID, string board, long value, DateTime date)
        {
            var list = Board(board);
            var old = list.FirstOrDefault(s => s.userID == userID);
            if (old != null && old.value <= value) return;
            list.Remove(old);
            list.Add(new Score { userID = userID, value = value, date = date });
        }

        internal static void Reset()
        {
            user = new User { id = "local", userName = "Player" };
            users.Clear();
            boards.Clear();
            achievements.Clear();
        }

        public static ILocalUser localUser => user;
        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) Keep(user.id, board, score, DateTime.Now);
            callback(user.authenticated);
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            callback(userIDs.Select(id => id == user.id ? user : users.TryGetValue(id, out var u) ? u : new User { id = id, userName = id }).ToArray<IUserProfile>());
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                var id = GooglePlayGames.PlayGamesPlatform.Instance.Map(achievementID);
                if (!achievements.TryGetValue(id, out var a)) achievements[id] = a = new Achievement { id = id };
                a.percentCompleted = Math.Max(a.percentCompleted, progress);
            }
            callback(user.authenticated);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(achievements.Values.ToArray<IAchievement>());
        }

        /// <summary>
        /// Only logs a line and shows nothing, unlike the platform, which opens its achievements
        /// screen.
        /// </summary>
        public static void ShowAchievementsUI() { Debug.Log("Achievements UI"); }
    }
}
