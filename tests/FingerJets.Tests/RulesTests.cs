/*
 * Checks game rules mostly outside any scene: trophies from coin counts, ordering of level
 * results, phase totals, how GameSave keeps best results and per-install stats, upgrading a
 * version 3 save file, recovering from an unreadable save, time formatting, leaderboard name
 * mapping and when ads are shown. Most tests build LevelResult values through Result and compare
 * them directly or after saving them. The save-file tests write the file into Data before reading
 * SaveData.Save, so that file is what the save is loaded from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

namespace FingerJets.Tests
{
    public class RulesTests : GameTest
    {
        /// <summary>
        /// Arguments are in the order time, coins, fuel. The scene defaults to level_1_1.
        /// </summary>
        static LevelResult Result(float time, int coins, float fuel, string scene = "level_1_1")
        {
            return new LevelResult(scene, time, coins, fuel);
        }

        [Fact]
        public void TrophyComesFromCoins()
        {
            // Two coins give bronze, three and four give silver, and five give gold. A value
            // outside the enum gets white as its color.
            Assert.Equal(LevelResultTrophy.BRONZE, Result(1, 2, 0).trophy);
            Assert.Equal(LevelResultTrophy.SILVER, Result(1, 3, 0).trophy);
            Assert.Equal(LevelResultTrophy.SILVER, Result(1, 4, 0).trophy);
            Assert.Equal(LevelResultTrophy.GOLD, Result(1, 5, 0).trophy);
            Assert.Equal(Color.white, ((LevelResultTrophy)7).Color());
        }

        [Fact]
        public void ResultsCompareByTrophyThenTimeToTheHundredthThenCoinsThenFuel()
        {
            // The trophy is compared first, so silver at 50 s beats bronze at 10 s. Within a
            // trophy the faster time wins, so 10.00 beats 10.02. Times that match to the hundredth
            // (10.001 and 10.004) fall through to coins, where 1 beats 0 whatever the fuel. Then
            // fuel decides, where 50 beats 40. With all of these equal, > is false while < is
            // true.
            Assert.True(Result(50, 3, 0) > Result(10, 2, 90));
            Assert.False(Result(10, 2, 90) > Result(50, 3, 0));
            Assert.True(Result(10.00f, 0, 0) > Result(10.02f, 2, 90));
            Assert.True(Result(10.001f, 1, 0) > Result(10.004f, 0, 90));
            Assert.True(Result(10.001f, 1, 50) > Result(10.004f, 1, 40));
            Assert.False(Result(10.001f, 1, 40) > Result(10.004f, 1, 40));
            Assert.True(Result(10.001f, 1, 40) < Result(10.004f, 1, 40));
        }

        [Fact]
        public void PhaseResultTotalsCountBonusTimeAndTheWorstTrophy()
        {
            // A new phase result is bronze. With one gold level it becomes gold.
            var phase = FingerJets.Play.Scenes.Phases[0];
            var phaseResult = new PhaseResult(phase);
            Assert.Equal(LevelResultTrophy.BRONZE, phaseResult.trophy);
            phaseResult.AddLevelResult(0, Result(10, 5, 50), null);
            Assert.Equal(LevelResultTrophy.GOLD, phaseResult.trophy);
            // Bonus time is added to the total: 10 + 2 + 1.5 + 20 = 33.5. Coins come to 5 + 3 = 8
            // and fuel to 50 + 30 = 80. The phase takes the worst level trophy, silver here.
            // Phases[0] is named "1".
            phaseResult.AddBonusTime(0, 2);
            phaseResult.AddBonusTime(3, 1.5f);
            phaseResult.AddLevelResult(1, Result(20, 3, 30), null);
            Assert.Equal(33.5f, phaseResult.time);
            Assert.Equal(8, phaseResult.coins);
            Assert.Equal(80f, phaseResult.fuel);
            Assert.Equal(LevelResultTrophy.SILVER, phaseResult.trophy);
            Assert.Equal("1", phaseResult.Phase_name);
        }

        [Fact]
        public void SaveKeepsTheBestResultPerTrophyAndOverall()
        {
            var save = new GameSave();
            // A result is kept when it improves either the best for its trophy or the overall
            // best. The 25 s silver is worse than the 20 s silver, so it returns false. The 10 s
            // bronze becomes the bronze best, but the overall best stays the 20 s silver because
            // the trophy outranks the time. The 30 s gold becomes the overall best despite being
            // slower.
            Assert.True(save.AddLevelResult(Result(20, 3, 0)));
            Assert.False(save.AddLevelResult(Result(25, 3, 0)));
            Assert.True(save.AddLevelResult(Result(10, 0, 0)));
            Assert.Equal(20f, save.GetLevelResult("level_1_1").time);
            Assert.Equal(10f, save.GetLevelResult(LevelResultTrophy.BRONZE, "level_1_1").time);
            Assert.Null(save.GetLevelResult(LevelResultTrophy.GOLD, "level_1_1"));
            Assert.True(save.AddLevelResult(Result(30, 5, 0)));
            Assert.Equal(30f, save.GetLevelResult("level_1_1").time);

            var phase = new PhaseResult(FingerJets.Play.Scenes.Phases[1]);
            phase.AddLevelResult(0, Result(40, 5, 0), null);
            // Adding the same phase result twice returns false the second time. It can be fetched
            // both by trophy and on its own under the phase name "2".
            Assert.True(save.AddPhaseResult(phase));
            Assert.False(save.AddPhaseResult(phase));
            Assert.Same(phase, save.GetPhaseResult(LevelResultTrophy.GOLD, "2"));
            Assert.Same(phase, save.GetPhaseResult("2"));
        }

        [Fact]
        public void StatsAreKeptPerInstallAndAddedUp()
        {
            var save = new GameSave();
            // Each call returns the install's new count. The total adds up all installs: 5 + 4 =
            // 9. An unknown install or a stat that was never set reads as 0.
            Assert.Equal(3, save.IncrementNumberStat("a", FJStat.COINS_COLLECTED, 3));
            Assert.Equal(5, save.IncrementNumberStat("a", FJStat.COINS_COLLECTED, 2));
            save.IncrementNumberStat("b", FJStat.COINS_COLLECTED, 4);
            Assert.Equal(9, save.GetNumberStatTotal(FJStat.COINS_COLLECTED));
            Assert.Equal(0, save.GetNumberStat(FJStat.COINS_COLLECTED, "c"));
            Assert.Equal(0, save.GetNumberStat(FJStat.FUEL_USED, "a"));
            // The result is not just a changed or unchanged flag: setting 2 returns false on both
            // calls, while setting 3 returns true and is stored.
            Assert.False(save.OverrideStat("a", FJStat.GOLD_LEVEL_RESULTS, 2));
            Assert.False(save.OverrideStat("a", FJStat.GOLD_LEVEL_RESULTS, 2));
            Assert.True(save.OverrideStat("a", FJStat.GOLD_LEVEL_RESULTS, 3));
            Assert.Equal(3, save.GetNumberStat(FJStat.GOLD_LEVEL_RESULTS, "a"));
        }

        // A save as version 3 wrote it: no trophy dictionaries.
        [Serializable]
        class GameSaveV3
        {
            /// <summary>
            /// BinaryFormatter writes fields by name, so these names and types are what GameSave
            /// meets when it reads a version 3 file.
            /// </summary>
            public List<LevelResult> results;
            public Dictionary<string, PhaseResult> PhaseResults;
            public int VersionNumber;
            public Dictionary<string, Dictionary<FJStat, int>> NumberStats;
        }

        /// <summary>
        /// Writes GameSaveV3 under GameSave's assembly and type name, so the file reads back as a
        /// GameSave. Other types keep their normal names because the outputs are left null.
        /// BindToType returns null, which keeps normal binding on read.
        /// </summary>
        class AsGameSave : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName) { return null; }
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = null;
                if (serializedType != typeof(GameSaveV3)) return;
                assemblyName = typeof(GameSave).Assembly.FullName;
                typeName = typeof(GameSave).FullName;
            }
        }

        [Fact]
        public void VersionThreeSaveIsUpgraded()
        {
            var phase = new PhaseResult(FingerJets.Play.Scenes.Phases[0]);
            phase.AddLevelResult(0, Result(12, 3, 0), null);
            // level_1_1 at 12 s with 3 coins is silver, and level_1_2 at 30 s with 5 coins is
            // gold. After loading, the upgrade has filed each result and the phase under its
            // trophy, and raised the version number to the latest.
            var old = new GameSaveV3
            {
                results = new List<LevelResult> { Result(12, 3, 0), Result(30, 5, 0, "level_1_2") },
                PhaseResults = new Dictionary<string, PhaseResult> { { "1", phase } },
                VersionNumber = 3,
                NumberStats = new Dictionary<string, Dictionary<FJStat, int>>(),
            };
            Directory.CreateDirectory(Data);
            using (var file = File.Create(Path.Combine(Data, "fingerjets.save")))
                new BinaryFormatter { Binder = new AsGameSave() }.Serialize(file, old);

            var save = SaveData.Save;
            Assert.Equal(GameSave.VersionNumberLatest, save.VersionNumber);
            Assert.Equal(12f, save.GetLevelResult(LevelResultTrophy.SILVER, "level_1_1").time);
            Assert.Equal(30f, save.GetLevelResult(LevelResultTrophy.GOLD, "level_1_2").time);
            Assert.Equal(30f, save.GetLevelResult("level_1_2").time);
            Assert.NotNull(save.GetPhaseResult(LevelResultTrophy.SILVER, "1"));
        }

        [Fact]
        public void UnreadableSaveStartsANewOne()
        {
            Directory.CreateDirectory(Data);
            // A file that cannot be read as a save is replaced by a new one at the latest version,
            // holding no results.
            File.WriteAllText(Path.Combine(Data, "fingerjets.save"), "not a save");
            Assert.Equal(GameSave.VersionNumberLatest, SaveData.Save.VersionNumber);
            Assert.Null(SaveData.Save.GetLevelResult("level_1_1"));
        }

        [Fact]
        public void ChallengeButtonListsTheTimesOfEachTrophy()
        {
            // Two results for the same phase, bronze at 70 s and gold at 61.5 s. The Challenge
            // button lists one colored line per trophy that has a time. Silver has none, so only
            // two lines appear.
            var bronze = new PhaseResult(FingerJets.Play.Scenes.Phases[0]);
            bronze.AddLevelResult(0, Result(70, 0, 0), null);
            var gold = new PhaseResult(FingerJets.Play.Scenes.Phases[0]);
            gold.AddLevelResult(0, Result(61.5f, 5, 0), null);
            SaveData.Save.AddPhaseResult(bronze);
            SaveData.Save.AddPhaseResult(gold);
            FingerJetsPrefs.TutorialCompleted = true;
            Load("menu");
            Click("Play");
            Host.Frame();
            Assert.Equal("<color=#965A38FF>01:10.00</color>\n<color=#C8D05AFF>01:01.50</color>",
                Find("Challenge").transform.Find("Time").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void TimesAndPlayTimeAreFormatted()
        {
            // Hundredths are dropped rather than rounded: 61.239 gives 01:01.23. Play time stays
            // in secs up to 60 and in mins up to 3600, then switches to hrs and days.
            Assert.Equal("01:01.23", FJUtils.FormatTime(61.239f));
            Assert.Equal("00:00.00", FJUtils.FormatTime(0));
            Assert.Equal("60.00 secs", FJUtils.FormatPlaytime(60));
            Assert.Equal("1.50 mins", FJUtils.FormatPlaytime(90));
            Assert.Equal("60.00 mins", FJUtils.FormatPlaytime(3600));
            Assert.Equal("2.00 hrs", FJUtils.FormatPlaytime(7200));
            Assert.Equal("3.00 days", FJUtils.FormatPlaytime(3 * 86400));
        }

        [Fact]
        public void LeaderboardNamesMapToBoardsPhasesAndTrophies()
        {
            // With true, GetName gives the ID string form. A name that matches no board gives
            // null.
            Assert.Equal("phase_2_silver", LeaderboardHandler.GetName(LeaderboardHandler.Leaderboard.PHASE_2_SILVER));
            Assert.Equal("YOUR_ANDROID_LEADERBOARD_ID_5", LeaderboardHandler.GetName(LeaderboardHandler.Leaderboard.PHASE_2_SILVER, true));
            Assert.Equal(LeaderboardHandler.Leaderboard.PHASE_3_GOLD, LeaderboardHandler.GetBoardFromName("phase_3_gold"));
            Assert.Null(LeaderboardHandler.GetBoardFromName("phase_4_gold"));
            Assert.Equal("3", LeaderboardHandler.GetPhase(LeaderboardHandler.Leaderboard.PHASE_3_BRONZE));
            Assert.Equal(LevelResultTrophy.BRONZE, LeaderboardHandler.GetTrophy(LeaderboardHandler.Leaderboard.PHASE_1_BRONZE));
            Assert.Equal(LevelResultTrophy.SILVER, LeaderboardHandler.GetTrophy(LeaderboardHandler.Leaderboard.PHASE_3_SILVER));
            Assert.Equal(LevelResultTrophy.GOLD, LeaderboardHandler.GetTrophy(LeaderboardHandler.Leaderboard.PHASE_2_GOLD));
        }

        [Fact]
        public void NoAdsWhenAdFreeOrInTheTutorial()
        {
            // The chance is 1 and five games have passed, so an ad would be due. None is shown in
            // tutorial mode or when AdFree is set, though the ad-free casual game still counts
            // toward GamesThisSession (5 to 6). Once AdFree is off an ad shows, time is stopped
            // while it does, and the time scale is back to 1 a frame later.
            Host.SetRemoteSetting("AdvertisementChance", 1f);
            AdController.GamesThisSession = 5;
            AdController.GamesSinceAd = 5;
            GameController.Mode = GameController.GameMode.TUTORIAL;
            Load("level_1_1");
            Assert.Equal(0, Host.AdsShown);
            FingerJetsPrefs.AdFree = true;
            GameController.Mode = GameController.GameMode.CASUAL;
            Load("level_1_1");
            Assert.Equal(0, Host.AdsShown);
            Assert.Equal(6, AdController.GamesThisSession);
            FingerJetsPrefs.AdFree = false;
            Load("level_1_1");
            Assert.Equal(1, Host.AdsShown);
            Assert.Equal(0f, Time.timeScale);
            Host.Frame();
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
