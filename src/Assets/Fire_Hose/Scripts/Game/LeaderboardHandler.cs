using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// In charge of interfacing with different leaderboard backends,
/// (Android game services, Game Center)
/// </summary>
public class LeaderboardHandler : MonoBehaviour
{
    public static readonly string[] LeaderboardNames = {
        "phase_1_bronze",
        "phase_1_silver",
        "phase_1_gold",
        "phase_2_bronze",
        "phase_2_silver",
        "phase_2_gold",
        "phase_3_bronze",
        "phase_3_silver",
        "phase_3_gold"
    };

    public static readonly string[] AndroidNames = {
        "YOUR_ANDROID_LEADERBOARD_ID_1",
        "YOUR_ANDROID_LEADERBOARD_ID_2",
        "YOUR_ANDROID_LEADERBOARD_ID_3",
        "YOUR_ANDROID_LEADERBOARD_ID_4",
        "YOUR_ANDROID_LEADERBOARD_ID_5",
        "YOUR_ANDROID_LEADERBOARD_ID_6",
        "YOUR_ANDROID_LEADERBOARD_ID_7",
        "YOUR_ANDROID_LEADERBOARD_ID_8",
        "YOUR_ANDROID_LEADERBOARD_ID_9"
    };

    public enum Leaderboard
    {
        PHASE_1_BRONZE,
        PHASE_1_SILVER,
        PHASE_1_GOLD,
        PHASE_2_BRONZE,
        PHASE_2_SILVER,
        PHASE_2_GOLD,
        PHASE_3_BRONZE,
        PHASE_3_SILVER,
        PHASE_3_GOLD
    }

    // Singleton instance
    public static LeaderboardHandler Instance { get; private set; }

    public static LevelResultTrophy GetTrophy (Leaderboard board) {
        var name = LeaderboardHandler.GetName (board);
        if (name.IndexOf ("bronze") != -1) {
            return LevelResultTrophy.BRONZE;
        } else if (name.IndexOf ("silver") != -1) {
            return LevelResultTrophy.SILVER;
        } else {
            // gold
            return LevelResultTrophy.GOLD;
        }
    }

    public static string GetPhase (Leaderboard board) {
        var name = LeaderboardHandler.GetName (board);
        var s = name.Split (new char[] { '_' });
        var phase = s[1];
        return phase;
    }

    public static string GetName(Leaderboard board, bool useExternalID = false) {
    	var names = LeaderboardNames;
    	if(useExternalID) {
    		names = AndroidNames;
    	}
		return names[(int) board];
    }

    public static Leaderboard? GetBoardFromName(string name) {
    	var index = Array.IndexOf(LeaderboardNames, name);
    	if(index == -1) return null;
    	return (Leaderboard) index;
    }

    public void LoadAndroidMapping() {
        for(var i = 0; i < LeaderboardNames.Length; i++) {
            var internalName = LeaderboardNames[i];
            var externalName = AndroidNames[i];
            GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping(internalName, externalName);
        }
    }

    void Start() {
    	LoadAndroidMapping();
    }

    public void GetUserScore(Leaderboard board, Action<Score_t> callback, TimeScope timeScope = TimeScope.AllTime)
    {
    	var name = LeaderboardNames[(int) board];
#if UNITY_ANDROID
        name = AndroidNames[(int) board];
#endif
        if(!SocialController.signedIn) {
            Debug.Log("Can't get leaderboard if not signed in");
            callback(null);
            return;
        }
        var iboard = Social.CreateLeaderboard();
        iboard.id = name;
        iboard.timeScope = timeScope;
        iboard.userScope = UserScope.Global;
        iboard.LoadScores(scoreResult => {
            if(!scoreResult || (iboard.scores.Length < 1)) {
                Debug.Log("Load failed");
                callback(null);
            }else{
                Debug.Log("Load successful for user score " + iboard.localUserScore);
                if(iboard.localUserScore != null) {
                    var localUserScore = new Score_t(iboard.localUserScore, Social.localUser);
                    callback(localUserScore);
                } else {
                    callback(null);
                }
            }
        });
    }

    public void GetLeaderboard(Leaderboard board, Action<bool, Score_t[], Score_t> callback, TimeScope timeScope = TimeScope.AllTime, UserScope userScope = UserScope.Global) {
        var name = LeaderboardNames[(int) board];
#if !UNITY_EDITOR && UNITY_ANDROID
        name = AndroidNames[(int) board];
#endif
        if(!SocialController.signedIn) {
            Debug.Log("Can't get leaderboard if not signed in");
            callback(false, new Score_t[0], null);
            return;
        }
        var iboard = Social.CreateLeaderboard();
        iboard.id = name;
        iboard.timeScope = timeScope;
        iboard.userScope = userScope;
        iboard.LoadScores(scoreResult => {
            Debug.Log("Loaded scores");
            if(!scoreResult) {
                Debug.Log("Load failed");
                callback(false, new Score_t[0], null);
            }else if(iboard.scores.Length == 0) {
                Debug.Log("Load empty");
                callback(true, new Score_t[0], null);
            }else{
                var ids = iboard.scores.Select(s => s.userID).ToArray();
                Social.LoadUsers(ids, usersResult => {
                    var scores = new Score_t[iboard.scores.Length];
                    for(var i = 0; i < scores.Length; i++) {
                        scores[i] = new Score_t(iboard.scores[i], usersResult[i]);
                    }
                    Score_t localUserScore = null;
                    if(iboard.localUserScore != null) {
                        localUserScore = new Score_t(iboard.localUserScore, Social.localUser);
                    }
                    callback(true, scores, localUserScore);
                });
            }
        });
    }

    public class Score_t {
        public IScore _score;
        public IUserProfile _user;

        public Score_t(IScore score, IUserProfile user) {
            _score = score;
            _user = user;
        }

        public int rank { get { return _score.rank; } }
        public string name { get { return _user.userName; } }
        public string time { get { return FormatScore(_score.value); } }
        public Texture2D avatar { get { return _user.image; } }
    }

    static string FormatScore(long value) {
        float totalSeconds = Convert.ToSingle(value);
        totalSeconds /= 1000.0f;

        var s = FJUtils.FormatTime(totalSeconds);
        return s;
    }

    public void ReportScore(Leaderboard board, float time, Action<bool> callback) {
        var name = LeaderboardNames[(int) board];
        var timeAsLong = (int) Math.Floor(time * 1000.0f);
        Social.ReportScore(timeAsLong, name, success => {
            Debug.Log("Reported score - " + success);
            callback(success);
        });
    }

    void Awake() {
        if (LeaderboardHandler.Instance) {
            return;
        }

        LeaderboardHandler.Instance = this;
    }
}
