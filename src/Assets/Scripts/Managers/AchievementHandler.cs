/*
 * Tracks the game's achievements, translating between a local enum, the string IDs sent through
 * Unity's Social API, and Play Games native IDs. LoadAchievements must run after sign-in: it
 * registers the ID mapping, fetches the player's achievements, fills a per-enum array and then
 * sets the flag that every report method checks first. ReportAchievement unlocks each achievement
 * once per session, and ReportProgress skips values already sent or already on the server, so
 * callers can invoke both repeatedly. One instance is published through the static Instance
 * property.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementHandler : MonoBehaviour
{
    public AchievementHandler() {}

    /// <summary>
    /// Pairs the ID passed to Social.ReportProgress with the native ID that LoadAndroidMapping
    /// registers for it and that loaded achievements are matched against.
    /// </summary>
    public class AchInfo_t
    {
        public string id;
        public string androidID;

        public AchInfo_t(string id, string androidID)
        {
            this.id = id;
            this.androidID = androidID;
        }
    }

    /// <summary>
    /// Achievements unlocked through ReportAchievement in this session, so each is reported at most
    /// once, since UserAchievements is not updated after a report.
    /// </summary>
    public HashSet<Achievement> completed;

    /// <summary>
    /// Last percentage sent for each achievement by ReportProgress, used to skip repeat reports of
    /// the same value.
    /// </summary>
    public Dictionary<Achievement, double> progress;

    public static AchievementHandler Instance { get; private set; }

    /// <summary>
    /// Member order matters: each value's ordinal indexes UserAchievements, and Awake sizes that
    /// array by the member count.
    /// </summary>
    public enum Achievement
    {
        OPENED_GAME,

        CLEARED_TUTORIAL,
        CLEARED_1_1,
        CLEARED_1_2,
        CLEARED_1_3,
        CLEARED_1_4,
        CLEARED_1_5,
        CLEARED_1_6,
        CLEARED_2_1,
        CLEARED_2_2,
        CLEARED_2_3,
        CLEARED_2_4,
        CLEARED_2_5,
        CLEARED_2_6,
        CLEARED_3_1,
        CLEARED_3_2,
        CLEARED_3_3,
        CLEARED_3_4,
        CLEARED_3_5,
        CLEARED_3_6,

        CHALLENGED_1,
        CHALLENGED_2,
        CHALLENGED_3,

        GOLD_CHALLENGE_1,
        GOLD_CHALLENGE_2,
        GOLD_CHALLENGE_3,

        GOLD_LEVEL_1,
        GOLD_LEVEL_6,
        GOLD_LEVEL_12,
        GOLD_LEVEL_18,

        LANDED_1,
        LANDED_25,
        LANDED_100,
        LANDED_1000,

        SHOCKED_1,
        SHOCKED_25,
        SHOCKED_100,

        SHATTERED_1,
        SHATTERED_25,
        SHATTERED_100,

        EXPLODED_1,
        EXPLODED_25,
        EXPLODED_100,
        EXPLODED_1000,

        PLAY_100_GAMES,
        PLAY_500_GAMES,

        FUEL_USED_1000,
        FUEL_USED_10000,
        FUEL_USED_100000,

        PENDULUM_BURN,
        PENDULUM_BURN_10,

        FUEL_CANS_1,
        FUEL_CANS_50,

        COINS_5,
        COINS_100,
        COINS_1000,
    }

    /// <summary>
    /// Every enum member needs an entry here. ReportAchievement and ReportProgress index this
    /// dictionary directly and throw KeyNotFoundException when an entry is missing.
    /// </summary>
    private static readonly Dictionary<Achievement, AchInfo_t> AchInfo =
        new Dictionary<Achievement, AchInfo_t> {
            {Achievement.OPENED_GAME, new AchInfo_t("opened_the_game", "ANDROID_ACHIEVEMENT_ID_00")},
            {Achievement.CLEARED_TUTORIAL, new AchInfo_t("cleared_tutorial", "ANDROID_ACHIEVEMENT_ID_01")},
            {Achievement.CLEARED_1_1, new AchInfo_t("cleared_1_1", "ANDROID_ACHIEVEMENT_ID_02")},
            {Achievement.CLEARED_1_2, new AchInfo_t("cleared_1_2", "ANDROID_ACHIEVEMENT_ID_03")},
            {Achievement.CLEARED_1_3, new AchInfo_t("cleared_1_3", "ANDROID_ACHIEVEMENT_ID_04")},
            {Achievement.CLEARED_1_4, new AchInfo_t("cleared_1_4", "ANDROID_ACHIEVEMENT_ID_05")},
            {Achievement.CLEARED_1_5, new AchInfo_t("cleared_1_5", "ANDROID_ACHIEVEMENT_ID_06")},
            {Achievement.CLEARED_1_6, new AchInfo_t("cleared_1_6", "ANDROID_ACHIEVEMENT_ID_07")},
            {Achievement.CLEARED_2_1, new AchInfo_t("cleared_2_1", "ANDROID_ACHIEVEMENT_ID_08")},
            {Achievement.CLEARED_2_2, new AchInfo_t("cleared_2_2", "ANDROID_ACHIEVEMENT_ID_09")},
            {Achievement.CLEARED_2_3, new AchInfo_t("cleared_2_3", "ANDROID_ACHIEVEMENT_ID_10")},
            {Achievement.CLEARED_2_4, new AchInfo_t("cleared_2_4", "ANDROID_ACHIEVEMENT_ID_11")},
            {Achievement.CLEARED_2_5, new AchInfo_t("cleared_2_5", "ANDROID_ACHIEVEMENT_ID_12")},
            {Achievement.CLEARED_2_6, new AchInfo_t("cleared_2_6", "ANDROID_ACHIEVEMENT_ID_13")},
            {Achievement.CLEARED_3_1, new AchInfo_t("cleared_3_1", "ANDROID_ACHIEVEMENT_ID_14")},
            {Achievement.CLEARED_3_2, new AchInfo_t("cleared_3_2", "ANDROID_ACHIEVEMENT_ID_15")},
            {Achievement.CLEARED_3_3, new AchInfo_t("cleared_3_3", "ANDROID_ACHIEVEMENT_ID_16")},
            {Achievement.CLEARED_3_4, new AchInfo_t("cleared_3_4", "ANDROID_ACHIEVEMENT_ID_17")},
            {Achievement.CLEARED_3_5, new AchInfo_t("cleared_3_5", "ANDROID_ACHIEVEMENT_ID_18")},
            {Achievement.CLEARED_3_6, new AchInfo_t("cleared_3_6", "ANDROID_ACHIEVEMENT_ID_19")},
            {Achievement.CHALLENGED_1, new AchInfo_t("challenged_1", "ANDROID_ACHIEVEMENT_ID_20")},
            {Achievement.CHALLENGED_2, new AchInfo_t("challenged_2", "ANDROID_ACHIEVEMENT_ID_21")},
            {Achievement.CHALLENGED_3, new AchInfo_t("challenged_3", "ANDROID_ACHIEVEMENT_ID_22")},
            {Achievement.GOLD_CHALLENGE_1, new AchInfo_t("gold_challenge_1", "ANDROID_ACHIEVEMENT_ID_23")},
            {Achievement.GOLD_CHALLENGE_2, new AchInfo_t("gold_challenge_2", "ANDROID_ACHIEVEMENT_ID_24")},
            {Achievement.GOLD_CHALLENGE_3, new AchInfo_t("gold_challenge_3", "ANDROID_ACHIEVEMENT_ID_25")},
            {Achievement.GOLD_LEVEL_1, new AchInfo_t("gold_level_1", "ANDROID_ACHIEVEMENT_ID_26")},
            {Achievement.GOLD_LEVEL_6, new AchInfo_t("gold_level_6", "ANDROID_ACHIEVEMENT_ID_27")},
            {Achievement.GOLD_LEVEL_12, new AchInfo_t("gold_level_12", "ANDROID_ACHIEVEMENT_ID_28")},
            {Achievement.GOLD_LEVEL_18, new AchInfo_t("gold_level_18", "ANDROID_ACHIEVEMENT_ID_29")},
            {Achievement.LANDED_1, new AchInfo_t("landed_1", "ANDROID_ACHIEVEMENT_ID_30")},
            {Achievement.LANDED_25, new AchInfo_t("landed_25", "ANDROID_ACHIEVEMENT_ID_31")},
            {Achievement.LANDED_100, new AchInfo_t("landed_100", "ANDROID_ACHIEVEMENT_ID_32")},
            {Achievement.LANDED_1000, new AchInfo_t("landed_1000", "ANDROID_ACHIEVEMENT_ID_33")},
            {Achievement.SHOCKED_1, new AchInfo_t("shocked_1", "ANDROID_ACHIEVEMENT_ID_34")},
            {Achievement.SHOCKED_25, new AchInfo_t("shocked_25", "ANDROID_ACHIEVEMENT_ID_35")},
            {Achievement.SHOCKED_100, new AchInfo_t("shocked_100", "ANDROID_ACHIEVEMENT_ID_36")},
            {Achievement.SHATTERED_1, new AchInfo_t("shattered_1", "ANDROID_ACHIEVEMENT_ID_37")},
            {Achievement.SHATTERED_25, new AchInfo_t("shattered_25", "ANDROID_ACHIEVEMENT_ID_38")},
            {Achievement.SHATTERED_100, new AchInfo_t("shattered_100", "ANDROID_ACHIEVEMENT_ID_39")},
            {Achievement.EXPLODED_1, new AchInfo_t("exploded_1", "ANDROID_ACHIEVEMENT_ID_40")},
            {Achievement.EXPLODED_25, new AchInfo_t("exploded_25", "ANDROID_ACHIEVEMENT_ID_41")},
            {Achievement.EXPLODED_100, new AchInfo_t("exploded_100", "ANDROID_ACHIEVEMENT_ID_42")},
            {Achievement.EXPLODED_1000, new AchInfo_t("exploded_1000", "ANDROID_ACHIEVEMENT_ID_43")},
            {Achievement.PLAY_100_GAMES, new AchInfo_t("play_100_games", "ANDROID_ACHIEVEMENT_ID_44")},
            {Achievement.PLAY_500_GAMES, new AchInfo_t("play_500_games", "ANDROID_ACHIEVEMENT_ID_45")},
            {Achievement.FUEL_USED_1000, new AchInfo_t("fuel_used_1000", "ANDROID_ACHIEVEMENT_ID_46")},
            {Achievement.FUEL_USED_10000, new AchInfo_t("fuel_used_10000", "ANDROID_ACHIEVEMENT_ID_47")},
            {Achievement.FUEL_USED_100000, new AchInfo_t("fuel_used_100000", "ANDROID_ACHIEVEMENT_ID_48")},
            {Achievement.PENDULUM_BURN, new AchInfo_t("pendulum_burn", "ANDROID_ACHIEVEMENT_ID_49")},
            {Achievement.PENDULUM_BURN_10, new AchInfo_t("pendulum_burn_10", "ANDROID_ACHIEVEMENT_ID_50")},
            {Achievement.FUEL_CANS_1, new AchInfo_t("fuel_cans_1", "ANDROID_ACHIEVEMENT_ID_51")},
            {Achievement.FUEL_CANS_50, new AchInfo_t("fuel_cans_50", "ANDROID_ACHIEVEMENT_ID_52")},
            {Achievement.COINS_5, new AchInfo_t("coins_5", "ANDROID_ACHIEVEMENT_ID_53")},
            {Achievement.COINS_100, new AchInfo_t("coins_100", "ANDROID_ACHIEVEMENT_ID_54")},
            {Achievement.COINS_1000, new AchInfo_t("coins_1000", "ANDROID_ACHIEVEMENT_ID_55")},
        };

    /// <summary>
    /// Scans AchInfo in a linear search, comparing the Social ID or, with useNativeID, the native
    /// ID. It returns null when nothing matches, for example an achievement on the server that the
    /// enum lacks.
    /// </summary>
    public static Achievement? GetAchievementFromID(string id, bool useNativeID = false)
    {
        foreach (KeyValuePair<Achievement, AchInfo_t> a in AchInfo) {
            string achID = a.Value.id;
            if (useNativeID) {
                achID = a.Value.androidID;
            }
            if (achID == id) {
                return a.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// The player's achievements from the last accepted load, indexed by enum ordinal. Slots stay
    /// null for achievements the server did not return.
    /// </summary>
    private IAchievement[] UserAchievements;

    private void Awake()
    {
        Debug.Log("Achieve awake");
        // Later instances keep running, but they do not replace Instance and their own collections
        // stay null.
        if (Instance) {
            return;
        }
        Instance = this;

        // Example: the enum has 56 members, so ordinals 0 to 55 all fit this array.
        int last = System.Enum.GetValues(typeof(Achievement)).Length;
        UserAchievements = new IAchievement[last];
        completed = new HashSet<Achievement>();
        progress = new Dictionary<Achievement, double>();
    }

    public void Update()
    {
        // Nothing happens until a load callback has filled UserAchievements.
        if (!initializedAch) {
            return;
        }
        // Walks the members in declaration order and returns at the first one the server reports
        // as completed. OPENED_GAME is the first member, so it is reported only while the server
        // does not yet have it completed.
        foreach (Achievement ach in System.Enum.GetValues(typeof(Achievement))) {
            IAchievement userAch = GetAchievement(ach);
            if (userAch != null && userAch.completed) {
                return;
            }

            switch (ach) {
            case Achievement.OPENED_GAME:
                ReportAchievement(ach);
                break;
            }
        }
    }

    /// <summary>
    /// Registers each Social ID with its native ID on the Play Games platform, so Social calls made
    /// with the Social IDs map to the native achievements.
    /// </summary>
    public void LoadAndroidMapping()
    {
        foreach (KeyValuePair<Achievement, AchInfo_t> a in AchInfo) {
            AchInfo_t info = a.Value;
            string realID = info.id;
            string androidID = info.androidID;
            PlayGamesPlatform.Instance.AddIdMapping(realID, androidID);
        }
    }

    public void LoadAchievements()
    {
        if (!SocialController.signedIn) {
            return;
        }
        LoadAndroidMapping();
        Debug.Log("Loading achievements");
        // Each call takes a new number. A callback whose number is no longer current belongs to an
        // older request and is dropped, so only the latest load fills the array.
        currentLoad++;
        int thisLoad = currentLoad;
        Social.LoadAchievements(achievements => {
            if (thisLoad != currentLoad) {
                Debug.Log("Skip double ach load");
                return;
            }
            Debug.Log("Loaded achievements " + achievements.Length + "-" + string.Join(",", achievements.Select(a => a.id).ToArray()));
            foreach (IAchievement a in achievements) {
                // Loaded achievements carry native IDs, hence the native lookup. Unknown IDs are
                // logged and skipped.
                Achievement? ach = GetAchievementFromID(a.id, true);
                if (ach == null) {
                    Debug.Log("Unable to find local ach " + a.id);
                    continue;
                }
                UserAchievements[(int)ach] = a;
            }
            initializedAch = true;
        });
    }

    public IAchievement GetAchievement(Achievement ach)
    {
        // Returns null for an achievement the server did not return or before any load. It throws
        // if Awake has not created the array.
        return UserAchievements[(int)ach];
    }

    public void ReportAchievement(Achievement ach)
    {
        if (!initializedAch) {
            return;
        }
        // Both the session set and the server's completed flag stop a repeat unlock report.
        if (completed.Contains(ach)) {
            return;
        }

        IAchievement userAch = GetAchievement(ach);
        if (userAch != null && userAch.completed) {
            return;
        }

        // Recorded before the report result is known, so a failed report is not retried in this
        // session.
        completed.Add(ach);
        AchInfo_t info = AchInfo[ach];
        string externalID = info.id;
        // 100.0 is full completion on the Social API's 0 to 100 percentage scale. The callback
        // only logs whether the report succeeded.
        Social.ReportProgress(externalID, 100.0, (success) => {
            Debug.Log(string.Format("Report prog {0} - {1} - {2}", ach, externalID, success));
        });
    }

    private bool initializedAch;

    /// <summary>
    /// Incremented by each LoadAchievements call and compared in its callback to discard stale
    /// loads.
    /// </summary>
    private int currentLoad;

    /// <summary>
    /// Expects progress on the 0 to 100 scale that Social.ReportProgress takes.
    /// </summary>
    public void ReportProgress(Achievement ach, double progress)
    {
        if (!initializedAch) {
            return;
        }
        double storedProg;
        // Skips a value within 0.0001 of the last one sent this session, as judged by
        // FJUtils.CompareDoubles. For example, sending 40.0 twice reports it once.
        if (this.progress.TryGetValue(ach, out storedProg) && FJUtils.CompareDoubles(progress, storedProg, 0.0001)) {
            Debug.Log("bail because of this.progress");
            return;
        }
        IAchievement userAch = GetAchievement(ach);
        if (userAch != null) {
            // Also skips when the server already has the achievement completed or at the same
            // percentage.
            if (userAch.completed || FJUtils.CompareDoubles(progress, userAch.percentCompleted, 0.0001)) {
                Debug.Log("bail because of userAch.progress");
                return;
            }
        }
        // Stored before the report, so rapid repeat calls with the same value are skipped whatever
        // the report's outcome.
        this.progress[ach] = progress;

        AchInfo_t info = AchInfo[ach];
        string externalID = info.id;
        Social.ReportProgress(externalID, progress, (success) => {
            Debug.Log(string.Format("Report prog {0} - {1} - {2} - {3}", ach, externalID, progress, success));
        });
    }
}
