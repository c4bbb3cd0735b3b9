// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): keeps the id mappings that the Social
// stand-in stores scores and achievements under; the leaderboard UI only logs and calls back.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }
    public enum UIStatus { Valid = 1, InternalError = -2, NotAuthorized = -3 }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; internal set; } = new PlayGamesPlatform();
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void AddIdMapping(string fromIdentifier, string toIdentifier) { ids[fromIdentifier] = toIdentifier; }
        internal string Map(string id) { return ids.TryGetValue(id, out var mapped) ? mapped : id; }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
        {
            UnityEngine.Debug.Log("Leaderboard UI " + leaderboardId + " " + span);
            callback?.Invoke(UIStatus.Valid);
        }
    }
}
