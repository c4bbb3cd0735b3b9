/*
 * Keeps a player's best results and counters: phase and level results are stored both overall and
 * per trophy tier, and integer stats are kept per install ID. The Add methods compare a new result
 * with the stored one for its name and replace it only when the new one is better. They return
 * whether either the tier map or the overall map took the result. Serialization callbacks create
 * empty dictionaries before fields are read. After reading, they copy results from version 3 saves
 * into the per-tier maps and then stamp the latest version number.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;


/// <summary>
/// Keys for the per-install counters in NumberStats; GetNumberStatTotal sums one key over all
/// installs.
/// </summary>
public enum FJStat {
    TIMES_OPENED,
    TIMES_RESTARTED,
    GAMES_PLAYED,
    PLAY_TIME,
    FUEL_COLLECTED,
    FUEL_USED,
    TIMES_LANDED,
    TIMES_SHOCKED,
    TIMES_SHATTERED,
    TIMES_EXPLODED,
    PENDULUMS_BURNED,
    COINS_COLLECTED,
    GOLD_LEVEL_RESULTS
};

[System.Serializable]
public class GameSave {
    public const int VersionNumberLatest = 4;
    public const int MinimumVersionNumber = 2;

    /// <summary>
    /// List form of level results, read only by the version 3 migration, which copies each entry
    /// into LevelResults and the matching tier map.
    /// </summary>
    public List<LevelResult> results;
    public Dictionary<string, PhaseResult> PhaseResults;
    public int VersionNumber;


    /// <summary>
    /// Fields marked optional from version 4 can be absent from older streams; they then keep the
    /// empty dictionaries created in OnDeserializing, which the migration fills.
    /// </summary>
    [OptionalField (VersionAdded = 4)]
    public Dictionary<string, PhaseResult> BronzePhaseResults;

    [OptionalField (VersionAdded = 4)]
    public Dictionary<string, PhaseResult> SilverPhaseResults;

    [OptionalField (VersionAdded = 4)]
    public Dictionary<string, PhaseResult> GoldPhaseResults;

    [OptionalField (VersionAdded = 4)]
    public Dictionary<string, LevelResult> LevelResults;
    [OptionalField (VersionAdded = 4)]
    public Dictionary<string, LevelResult> BronzeLevelResults;
    [OptionalField (VersionAdded = 4)]
    public Dictionary<string, LevelResult> SilverLevelResults;
    [OptionalField (VersionAdded = 4)]
    public Dictionary<string, LevelResult> GoldLevelResults;
    /// <summary>
    /// Outer key is an install ID, inner map holds one counter per stat; missing entries read as 0.
    /// </summary>
    public Dictionary<string, Dictionary<FJStat, int>> NumberStats;

    public GameSave () {
        InitMembers ();
    }

    void InitMembers () {
        PhaseResults = new Dictionary<string, PhaseResult> ();
        BronzePhaseResults = new Dictionary<string, PhaseResult> ();
        SilverPhaseResults = new Dictionary<string, PhaseResult> ();
        GoldPhaseResults = new Dictionary<string, PhaseResult> ();
        LevelResults = new Dictionary<string, LevelResult> ();
        BronzeLevelResults = new Dictionary<string, LevelResult> ();
        SilverLevelResults = new Dictionary<string, LevelResult> ();
        GoldLevelResults = new Dictionary<string, LevelResult> ();
        NumberStats = new Dictionary<string, Dictionary<FJStat, int>> ();
    }

    /// <summary>
    /// Runs before any field is read, so fields present in the stream overwrite these empties while
    /// absent ones stay non-null.
    /// </summary>
    [OnDeserializing]
    void OnBeforeDeserialize (StreamingContext sc) {
        // I dunno why but for some reason the members of this class (of type Dictionary) are null sometimes when
        // this object is deserialized, so let's see if explicitly initializing them here helps.
        InitMembers ();
    }

    /// <summary>
    /// Maps a trophy to its tier dictionary; a trophy other than the three listed gives null.
    /// </summary>
    Dictionary<string, LevelResult> GetLevelResultsForTrophy (LevelResultTrophy t) {
        switch (t) {
        case LevelResultTrophy.BRONZE:
            return BronzeLevelResults;
        case LevelResultTrophy.SILVER:
            return SilverLevelResults;
        case LevelResultTrophy.GOLD:
            return GoldLevelResults;
        default:
            return null;
        }
    }

    Dictionary<string, PhaseResult> GetPhaseResultsForTrophy (LevelResultTrophy t) {
        switch (t) {
        case LevelResultTrophy.BRONZE:
            return BronzePhaseResults;
        case LevelResultTrophy.SILVER:
            return SilverPhaseResults;
        case LevelResultTrophy.GOLD:
            return GoldPhaseResults;
        default:
            return null;
        }
    }

    /// <summary>
    /// Saves of any version other than 3 skip the copy but are still stamped with
    /// VersionNumberLatest.
    /// </summary>
    [OnDeserialized]
    void OnAfterDeserialize (StreamingContext sc) {
        // V3 -> V4 save migration
        // Copy all phase results into trophy grouped phase results.
        if (VersionNumber == 3) {
            // Deserialization occurs before StreamingContext deserialization callbacks, and this class
            // doesn't implement ISerializable, so we'll do it manually.
            PhaseResults.OnDeserialization (sc);

            // Each phase result goes into the tier map named by its own trophy; PhaseResults
            // already holds it, so that map is not rewritten.
            foreach (var kv in PhaseResults) {
                var phase_name = kv.Key;
                var result = kv.Value;
                var dict = GetPhaseResultsForTrophy (result.trophy);
                dict[phase_name] = result;
            }

            // A later list entry with the same scene_name overwrites an earlier one in both maps.
            foreach (var result in results) {
                var n = result.scene_name;
                LevelResults[n] = result;
                var dict = GetLevelResultsForTrophy (result.trophy);
                dict[n] = result;
            }
        }

        VersionNumber = VersionNumberLatest;
    }

    // Returns true if there is a new high score.
    bool AddLevelResultToDict (Dictionary<string, LevelResult> dict, LevelResult result) {
        var record = false;
        var n = result.scene_name;
        if (!dict.ContainsKey (n)) {
            // First time completing phase
            // Don't need to check for game-over / phase-complete case
            record = true;
        } else {
            // Only a strictly better result, by LevelResult's > operator, replaces the stored one;
            // an equal result leaves it and returns false.
            record = (result > dict[n]);
        }
        if (record) {
            dict[n] = result;
        }

        return record;
    }

    // Returns true if there is a new high score.
    bool AddPhaseResultToDict (Dictionary<string, PhaseResult> dict, PhaseResult result) {
        var record = false;
        var n = result.Phase_name;
        if (!dict.ContainsKey (n)) {
            // First time completing phase
            // Don't need to check for game-over / phase-complete case
            record = true;
        } else {
            // Same rule as for levels, using PhaseResult's > operator.
            record = (result > dict[n]);
        }
        if (record) {
            dict[n] = result;
        }

        return record;
    }

    /// <summary>
    /// A missing key yields default(T), null for a reference type, instead of throwing.
    /// </summary>
    T GetResultFromDict<T> (Dictionary<string, T> dict, string key) {
        T result;
        dict.TryGetValue (key, out result);
        return result;
    }

    //
    // PhaseResult
    //
    public PhaseResult GetPhaseResult (string phase_number) {
        return GetResultFromDict (PhaseResults, phase_number);
    }

    public PhaseResult GetPhaseResult (LevelResultTrophy trophy, string phase_number) {
        var dict = GetPhaseResultsForTrophy (trophy);
        return GetResultFromDict (dict, phase_number);
    }

    /// <summary>
    /// Both calls run before combining, so both maps are updated; with || inline, the overall map
    /// would be skipped whenever the tier map took a record. Example: a silver run better than the
    /// stored silver but worse than the overall best returns true and leaves PhaseResults
    /// unchanged.
    /// </summary>
    public bool AddPhaseResult (PhaseResult phase_result) {
        var dict = GetPhaseResultsForTrophy (phase_result.trophy);
        var trophy_record = AddPhaseResultToDict (dict, phase_result);
        var phase_record = AddPhaseResultToDict (PhaseResults, phase_result);
        return trophy_record || phase_record;
    }

    //
    // LevelResult
    //


    public LevelResult GetLevelResult (string scene_name) {
        return GetResultFromDict (LevelResults, scene_name);
    }

    public LevelResult GetLevelResult (LevelResultTrophy trophy, string scene_name) {
        var dict = GetLevelResultsForTrophy (trophy);
        return GetResultFromDict (dict, scene_name);
    }

    /// <summary>
    /// Same double update as AddPhaseResult, for levels keyed by scene_name.
    /// </summary>
    public bool AddLevelResult (LevelResult result) {
        var dict = GetLevelResultsForTrophy (result.trophy);
        var trophy_record = AddLevelResultToDict (dict, result);
        var level_record = AddLevelResultToDict (LevelResults, result);
        return trophy_record || level_record;
    }

    //
    // Stats
    //

    public int GetNumberStatTotal (FJStat key) {
        // Installs lacking the key add nothing. Example: installs {FUEL_USED: 5} and {} give 5.
        int total = 0;
        foreach (var kv in NumberStats) {
            var d = kv.Value;
            try {
                total += d[key];
            }
            catch (KeyNotFoundException) { }
        }
        return total;
    }

    /// <summary>
    /// Read-only: an unknown install or key gives 0, and nothing is added to NumberStats.
    /// </summary>
    public int GetNumberStat (FJStat key, string installID) {
        Dictionary<FJStat, int> install;
        try {
            install = NumberStats[installID];
        }
        catch (KeyNotFoundException) {
            // If install doesn't exist, return 0. Don't initialize it.
            return 0;
        }
        try {
            return install[key];
        }
        catch (KeyNotFoundException) {
            // If key hasn't been incremented yet, return 0
            return 0;
        }
    }

    /// <summary>
    /// Creates the install map and the key on first use and returns the new total. Example: amount
    /// 3 on a fresh key gives 3; a later 2 gives 5.
    /// </summary>
    public int IncrementNumberStat (string installID, FJStat key, int amount) {
        Dictionary<FJStat, int> install;
        try {
            install = NumberStats[installID];
        }
        catch (KeyNotFoundException) {
            // New install
            install = new Dictionary<FJStat, int> ();
            NumberStats[installID] = install;
        }
        try {
            install[key] += amount;
        }
        catch (KeyNotFoundException) {
            install[key] = amount;
        }
        return install[key];
    }

    // Returns true if there was an existing value and it is different from the value given.
    public bool OverrideStat (string installID, FJStat key, int amount) {
        Dictionary<FJStat, int> install;
        try {
            install = NumberStats[installID];
        }
        catch (KeyNotFoundException) {
            // New install
            install = new Dictionary<FJStat, int> ();
            NumberStats[installID] = install;
        }
        // A conflict needs an existing, different value: stored 4 with amount 7 returns true,
        // while amount 4 or a missing key returns false; either way the value becomes amount.
        var conflict = install.ContainsKey (key) && (install[key] != amount);
        install[key] = amount;
        return conflict;
    }
}
