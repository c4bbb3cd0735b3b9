/*
 * Drives the menu scene through the GameTest helpers and checks what a player would see: which
 * object the event system has selected, which canvas is active, the phase scroller, the level
 * buttons, options written to the audio mixer, stats, leaderboards, achievements, the ad-free
 * toggle and the background music. Each test calls Load itself, sometimes through WorldSelect.
 * Static settings such as FingerJetsPrefs, MenuController.LoadCanvas and SaveData.Save are written
 * before the Load that should pick them up, so that order matters. Host.Frame and Host.Run advance
 * simulated time, letting fades, scrolls and selection changes finish before the asserts read
 * them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace FingerJets.Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Several asserts run a frame before reading this, so that menu code has had a frame to
        /// change the selection.
        /// </summary>
        static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        /// <summary>
        /// Opens the world select screen. TutorialCompleted must be set before Load: with it unset,
        /// Play leads to the tutorial scene, as MenuNavigation shows. The short run lets the screen
        /// settle before a test reads it.
        /// </summary>
        void WorldSelect()
        {
            FingerJetsPrefs.TutorialCompleted = true;
            Load("menu");
            Click("Play");
            Host.Run(0.2f);
        }

        [Fact]
        public void MenuNavigation()
        {
            Load("menu");
            // Play is selected on load, and clearing the selection is undone within one frame, so
            // keyboard and gamepad users always have a focus on the start menu.
            Host.Frame();
            Assert.Equal("Play", Selected.name);
            EventSystem.current.SetSelectedGameObject(null);
            Host.Frame();
            Assert.Equal("Play", Selected.name);

            // The tutorial is not marked completed here, so the first Play goes to the tutorial
            // scene. The second Play, after returning to the menu, shows WorldSelect and hides
            // StartMenu.
            Click("Play");
            WaitForScene("tutorial");
            Game.LoadMenu();
            WaitForScene("menu");
            Click("Play");
            Assert.True(Find("WorldSelect").activeSelf);
            Assert.False(GameObject.Find("StartMenu"));
            Host.Run(0.1f);
            // The selection moves to the phase selector's first button only after time has run,
            // not on the click itself.
            Assert.Equal(Find("WorldSelect").GetComponentInChildren<PhaseSelector>().buttonSelector.firstSelected.gameObject, Selected);

            Click("WorldBack");
            Click("OptionsButton");
            // Cancel closes Options and returns to StartMenu at once. Play is selected again one
            // frame later.
            Press("Cancel");
            Assert.True(Find("StartMenu").activeSelf);
            Assert.Null(GameObject.Find("Options"));
            Host.Frame();
            Assert.Equal("Play", Selected.name);

            // LoadCanvas picks which canvas the next menu load opens, so it has to be set before
            // Load.
            MenuController.LoadCanvas = "Stats";
            Load("menu");
            Assert.True(Find("Stats").activeSelf);
            Assert.Null(GameObject.Find("StartMenu"));
        }

        [Fact]
        public void PhaseScroller()
        {
            // The phases wrap around. There are three here: NextPhase from index 2 goes to 0, and
            // PreviousPhase from 0 goes back to 2.
            WorldSelect();
            var scroll = Find<ChapterScrollControl>("WorldSelect");
            Assert.Equal("Liftoff", Text("SelectionText"));
            // Five pixels of movement are needed before a touch counts as a drag.
            Assert.Equal(5, Find<EventSystem>("EventSystem").pixelDragThreshold);

            // After half a second the scroll has stopped on index 1. That item grows to BigSize,
            // shows its Panel and hides its Option, while index 0 stays at NormalSize with its
            // Option shown. The page indicator moves onto Page2.
            Click("NextPhase");
            Host.Run(0.5f);
            Assert.Equal(ChapterScrollControl.States.STOPPED, scroll.State);
            Assert.Equal("Live Wires", Text("SelectionText"));
            Assert.Equal(scroll.BigSize, ((RectTransform)scroll.Content.GetChild(1)).sizeDelta);
            Assert.Equal(scroll.NormalSize, ((RectTransform)scroll.Content.GetChild(0)).sizeDelta);
            Assert.True(scroll.Content.GetChild(1).Find("Panel").gameObject.activeSelf);
            Assert.False(scroll.Content.GetChild(1).Find("Option").gameObject.activeSelf);
            Assert.True(scroll.Content.GetChild(0).Find("Option").gameObject.activeSelf);
            Assert.Equal(Find("Page2").transform.localPosition, Find("Indicator").transform.localPosition);

            Find<PageButton>("Page3").TriggerButton();
            Host.Run(0.5f);
            Assert.Equal(2, scroll.Selection);
            Click("NextPhase");
            Host.Run(0.5f);
            Assert.Equal(0, scroll.Selection);
            Click("PreviousPhase");
            Host.Run(0.5f);
            Assert.Equal(2, scroll.Selection);

            // a drag ends on the phase closest to where the content was let go
            DragEnhancedInputModule.dragFocusOverride = scroll.gameObject;
            // The override is consumed by the drag and is null afterwards. The selection text
            // changes during the drag itself, while Selection settles on index 1 only after the
            // content has moved.
            Find<DragEnhancedInputModule>("EventSystem").Drag(Find("Swing Time"), new Vector2(190, 0));
            Assert.Null(DragEnhancedInputModule.dragFocusOverride);
            Assert.Equal("Live Wires", Text("SelectionText"));
            Host.Run(0.5f);
            Assert.Equal(1, scroll.Selection);

            // keyboard selection of a phase item scrolls to it; Cancel goes back to the first, then to the exit
            EventSystem.current.SetSelectedGameObject(scroll.Content.GetChild(2).gameObject);
            Host.Run(0.5f);
            Assert.Equal(2, scroll.Selection);
            Press("Cancel");
            // Press and Release are paired, so each Cancel counts as a single press.
            Release("Cancel");
            Host.Run(0.5f);
            Assert.Equal(0, scroll.Selection);
            Press("Cancel");
            Release("Cancel");
            Assert.Equal("WorldBack", Selected.name);
        }

        [Fact]
        public void LevelsUnlockOneByOneAndStartPlay()
        {
            // With no saved results, Level1 offers "TRY IT", Level2 shows the locked badge and
            // text, and Challenge is already unlocked.
            WorldSelect();
            Assert.Equal("TRY IT", Find("Level1").transform.Find("Time").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(MenuLevelButton.BADGE_LOCKED, Find("Level2").transform.Find("Badge").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("LOCKED", Find("Level2").transform.Find("Time").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(Find<MenuLevelButton>("Challenge").unlocked);
            // Calling GoToLevel on a locked level does not load it: after a second the menu is
            // still the active scene.
            Find<MenuLevelButton>("Level2").GoToLevel();
            Host.Run(1f);
            Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            // Two results for level_1_1. The 5-coin one is gold and outranks the 3-coin one even
            // though it is the same level, so its time and trophy are the ones shown. Times drop
            // rather than round the hundredths, as 61.239 giving 01:01.23 in RulesTests shows.
            SaveData.Save.AddLevelResult(new LevelResult("level_1_1", 12.345f, 5, 40));
            SaveData.Save.AddLevelResult(new LevelResult("level_1_1", 15f, 3, 40));
            WorldSelect();
            Click("Casual");
            Assert.True(Find("LevelSelect").activeSelf);
            Assert.Equal("Liftoff", Text("PhaseName"));
            var first = Find("Level1").transform;
            Assert.Equal(MenuLevelButton.BADGE_STAR, first.Find("Badge").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("00:12.34", first.Find("Time").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal(LevelResultTrophy.GOLD.Color(), first.Find("Trophy").GetComponent<Image>().color);
            // A result on Level1 makes Level2 playable, so it now offers "TRY IT" in place of
            // "LOCKED".
            Assert.Equal("TRY IT", Find("Level2").transform.Find("Time").GetComponent<TMPro.TextMeshProUGUI>().text);

            // The loading text shows one frame after the click, before the scene switch. Entering
            // through Casual sets the game mode to CASUAL.
            Click("Level2");
            Host.Frame();
            Assert.StartsWith("LOADING", Text("LoadingText"));
            WaitForScene("level_1_2");
            Assert.Equal(GameController.GameMode.CASUAL, GameController.Mode);
            Assert.Equal("1 - 2", Text("LevelName"));
        }

        [Fact]
        public void OptionsAreKeptAndSetTheMixer()
        {
            Load("menu");
            Click("OptionsButton");
            // The defaults are sound on and music at 0.65.
            Assert.True(Find<Toggle>("Sound").isOn);
            Assert.Equal(0.65f, Find<Slider>("Music").value);
            var mixer = Find<MixerSettings>("MenuController").masterMixer;
            Find<Toggle>("Sound").isOn = false;
            Find<Slider>("Sfx").value = 0.5f;
            Find<Slider>("Music").value = 0f;
            Find<Toggle>("ShowFPS").isOn = true;
            // The mixer is read straight after setting the controls, so those settings reach the
            // mixer when the values change. Sound off gives -80 on master. A slider at 0 gives
            // -80. Sfx at 0.5 gives -(0.5^2.7183)*80, about -12.2.
            mixer.GetFloat("masterVolume", out var master);
            mixer.GetFloat("sfxVolume", out var sfx);
            mixer.GetFloat("musicVolume", out var music);
            Assert.Equal(-80f, master);
            Assert.Equal(-Math.Pow(0.5, 2.7183) * 80, sfx, 3);
            Assert.Equal(-80f, music);
            // ShowFPS does not create the FPS display until the next menu load.
            Assert.Null(GameObject.Find("FPS"));

            // After Start and a fresh Load, the FPS display exists and the options screen reads
            // back the sound, sfx and master values set above.
            Start();
            Load("menu");
            Assert.True(Find("FPS").activeSelf);
            Find<MenuController>("MenuController").SwitchMenuCanvas(GameObject.Find("Canvas").transform.Find("Options").gameObject);
            Host.Frame();
            Assert.False(Find<Toggle>("Sound").isOn);
            Assert.Equal(0.5f, Find<Slider>("Sfx").value);
            Find<MixerSettings>("MenuController").masterMixer.GetFloat("masterVolume", out master);
            Assert.Equal(-80f, master);
        }

        [Fact]
        public void StatsScreenShowsTheSavedTotals()
        {
            // Stats from every install are added up: 2 games from another install plus 3 from this
            // one show as 5. 90 seconds of play shows as "1.50 mins".
            SaveData.Save.IncrementNumberStat("other-install", FJStat.GAMES_PLAYED, 2);
            SaveData.Save.IncrementNumberStat(FingerJetsPrefs.InstallID, FJStat.GAMES_PLAYED, 3);
            SaveData.Save.IncrementNumberStat(FingerJetsPrefs.InstallID, FJStat.PLAY_TIME, 90);
            Load("menu");
            Click("StatsButton");
            Host.Frame();
            var rows = Find("Rows").GetComponentsInChildren<StatRow>();
            Assert.Equal(StatsHandler.StatInfo.Count, rows.Length);
            Assert.Equal("Games Played", rows[0].Name.text);
            Assert.Equal("5", rows[0].Value.text);
            Assert.Equal("Total Time Played", rows[1].Name.text);
            Assert.Equal("1.50 mins", rows[1].Value.text);
            Assert.Equal("Gold level results", rows.Last().Name.text);
        }

        [Fact]
        public void LeaderboardsShowScoresOnceSignedIn()
        {
            Load("menu");
            Click("Leaderboards");
            // Before sign-in the panel shows LoadingFailed. It opens on the phase 1 bronze board.
            Assert.True(Find("LoadingFailed").activeSelf);
            Assert.Equal("PHASE 1", Text("PhaseText"));
            Assert.Equal("BRONZE LEADERBOARD", Text("LeaderboardText"));
            Assert.Equal(LevelResultTrophy.BRONZE.Color(), Find<Image>("Trophy").color);

            SocialController.SignIn();
            Find<LeaderboardPanel>("LeaderboardPanel").PopulateLeaderboard();
            // Once signed in, an empty board shows NoRecords rather than rows.
            Assert.True(Find("NoRecords").activeSelf);

            Host.AddScore("ace", "phase_1_bronze", 61000, DateTime.Now.AddDays(-3));
            Host.AddScore("bee", "phase_1_bronze", 75500, DateTime.Now);
            // ReportScore takes seconds, so 70 shows as 01:10.00 under "Player". The scores given
            // to Host.AddScore show 61000 as 01:01.00. Lower times rank first.
            Find<LeaderboardHandler>("MenuController").ReportScore(LeaderboardHandler.Leaderboard.PHASE_1_BRONZE, 70f, ok => Assert.True(ok));
            Find<Toggle>("Friends").isOn = false;
            Find<LeaderboardPanel>("LeaderboardPanel").PopulateLeaderboard();
            Host.Frame();
            var rows = Find("Scores").GetComponentsInChildren<LeaderboardRow>();
            Assert.Equal(new[] { "1 ace 01:01.00", "2 Player 01:10.00", "3 bee 01:15.50" }, rows.Select(r => r.Rank.text + " " + r.Name.text + " " + r.Score.text));
            Assert.Equal("2", Find<LeaderboardRow>("UserRow").Rank.text);

            // With the time slider at 0 the board shows "Daily", which drops the score dated three
            // days back and leaves 2 rows. Turning Friends on narrows the board to the player's
            // own row.
            Find<Slider>("TimeSlider").value = 0;
            Host.Frame();
            Assert.Equal("Daily", Text("TimeText"));
            Assert.Equal(2, Find("Scores").GetComponentsInChildren<LeaderboardRow>().Length);
            Find<Toggle>("Friends").isOn = true;
            Host.Frame();
            Assert.Equal("Player", Find("Scores").GetComponentInChildren<LeaderboardRow>().Name.text);
            Assert.Single(Find("Scores").GetComponentsInChildren<LeaderboardRow>());
        }

        [Fact]
        public void SignInLoadsAchievementsAndReportsThemOnce()
        {
            Load("menu");
            // Opening Achievements signs in.
            Click("Achievements");
            Assert.True(SocialController.signedIn);
            Host.Frame();
            var opened = Social.localUser;
            IAchievementCheck("ANDROID_ACHIEVEMENT_ID_00", 100);

            var stats = StatsHandler.Instance;
            stats.IncrementStat(FJStat.TIMES_LANDED);
            // One landing fills the first achievement to 100 and the second to 4 percent.
            IAchievementCheck("ANDROID_ACHIEVEMENT_ID_30", 100);
            IAchievementCheck("ANDROID_ACHIEVEMENT_ID_31", 4);
            stats.OverrideStat(FJStat.GOLD_LEVEL_RESULTS, 12);
            IAchievementCheck("ANDROID_ACHIEVEMENT_ID_28", 100);
            // Twelve gold results fill one achievement and put the other at 12 out of 18, about
            // 66.667 percent.
            IAchievementCheck("ANDROID_ACHIEVEMENT_ID_29", 12 / 18.0 * 100);

            // the next scene's handler knows what is done already
            Load("menu");
            // Reloading the menu makes a new handler that still reports LANDED_1 completed.
            Assert.True(AchievementHandler.Instance.GetAchievement(AchievementHandler.Achievement.LANDED_1).completed);
        }

        /// <summary>
        /// Reads an achievement's percentage through Social.LoadAchievements. The callback has to
        /// run before LoadAchievements returns, because found is read straight after it. An id that
        /// is not in the list leaves -1, which fails the comparison.
        /// </summary>
        static void IAchievementCheck(string id, double percent)
        {
            double found = -1;
            Social.LoadAchievements(all => found = all.Where(a => a.id == id).Select(a => a.percentCompleted).DefaultIfEmpty(-1).First());
            Assert.Equal(percent, found, 3);
        }

        [Fact]
        public void AdFreeCannotBeBoughtFromAnUnpaidStore()
        {
            Load("menu");
            // No RestorePurchases button is shown in this store.
            Assert.Null(GameObject.Find("RestorePurchases"));
            Assert.Equal("Disable Ads [Click to Buy]", Text("AdStatus"));
            // Without a purchase, the toggle flips back within a frame, the AdFree pref stays
            // false and the status reports the declined payment.
            Find<Toggle>("AdFree").isOn = true;
            Host.Frame();
            Assert.False(Find<Toggle>("AdFree").isOn);
            Assert.False(FingerJetsPrefs.AdFree);
            Assert.Equal("Disable Ads [PaymentDeclined]", Text("AdStatus"));

            // Once the store marks the item as bought, turning the toggle on succeeds. After a
            // reload the toggle is gone altogether.
            UnityEngine.Purchasing.IAPButton.IAPButtonStoreManager.Instance.MarkBoughtForTest("adfree");
            Find<Toggle>("AdFree").isOn = true;
            Host.Frame();
            Assert.Equal("Disable Ads [Purchased]", Text("AdStatus"));
            Load("menu");
            Assert.Null(GameObject.Find("AdFree"));
        }

        [Fact]
        public void OneMusicPlayerFadesAndMovesToTheNextTune()
        {
            Load("menu");
            var player = Find<BGMusicPlayer>("BGMusic");
            // One second after loading, the music has faded up to about half volume.
            Host.Run(1f);
            Assert.InRange(player.Source.volume, 0.4f, 0.6f);
            Load("menu");
            // Reloading the menu keeps the single existing player, and it keeps playing.
            Assert.Single(Host.ActiveObjects().Where(o => o.name == "BGMusic"));
            Assert.True(player.Source.isPlaying);
            var tune = player.ActiveClip;
            // Half a second before the clip ends the volume is fading down. After the clip ends
            // the next of the three tunes starts: for example, clip 2 is followed by clip 0.
            Host.Run(player.Source.clip.length - player.Source.time - 0.5f);
            Assert.InRange(player.Source.volume, 0.1f, 0.4f);
            Host.Run(1f);
            Assert.Equal((tune + 1) % 3, player.ActiveClip);
            Assert.True(player.Source.isPlaying);
        }
    }
}
