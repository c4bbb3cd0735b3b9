/*
 * Plays level_1_1 and the rest of phase 1 through the GameTest helpers, acting as the player does
 * and checking what the game shows, saves and reports. Each test starts on a fresh game and data
 * folder, because the GameTest constructor resets them. Most tests enter the level from the menu,
 * let the intro end, then touch, hit, press or wait while asserting on the paddle, the HUD, saved
 * stats and analytics events. Stats read from SaveData are totals over the test's own save only,
 * so counts such as 1 or 3 come from that test's play alone.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

namespace FingerJets.Tests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Re-fetched on each use, so after a restart or scene load it always reads the current
        /// paddle's body rather than one from a destroyed scene.
        /// </summary>
        static Rigidbody2D Body => Paddle.GetComponent<Rigidbody2D>();
        /// <summary>
        /// Reads the saved total of a stat, which is how these tests check that an action was
        /// counted exactly once.
        /// </summary>
        static int Stat(FJStat stat) { return SaveData.Save.GetNumberStatTotal(stat); }
        /// <summary>
        /// True if any event of that name was recorded since the last reset, regardless of its data
        /// or how many times it fired.
        /// </summary>
        static bool Event(string name) { return Host.AnalyticsEvents.Any(e => e.Key == name); }

        /// <summary>
        /// During the intro the paddle is kinematic and its input is off. A press and release
        /// neither skip nor stop the timeline. Once play starts, the helper object's events fire in
        /// the order checked below.
        /// </summary>
        [Fact]
        public void IntroHoldsInputUntilPlayStarts()
        {
            EnterLevel("level_1_1");
            Assert.Equal(GameState.SHOWING_LEVEL_TIMELINE, Game.gameState);
            Assert.True(Body.isKinematic);
            Assert.False(Paddle.GetComponent<PlayerInputController>().enabled);
            Assert.Equal("GET READY", Text("Ready"));
            Assert.Null(GameObject.Find("ChallengeBadge"));

            var director = Find<PlayableDirector>("Intro");
            Press("Left");
            Release("Left");
            // Press and Release each run one frame. The director's time, rounded to one decimal,
            // is still 1.5, so the input did not move the intro forward. The 1.6 s that follow
            // carry it on until play starts.
            Assert.Equal(1.5, director.time, 1);
            Host.Run(1.6f);
            Assert.Equal(GameState.PLAYING, Game.gameState);
            Assert.False(Body.isKinematic);
            Assert.True(Paddle.GetComponent<PlayerInputController>().enabled);
            Assert.Null(GameObject.Find("Ready"));

            // The helper is inactive, so it is only found with includeInactive true. The listeners
            // go on before it is enabled so that its first enable is recorded.
            var helper = Game.gameObject.GetComponentInChildren<EventHelper>(true);
            var fired = "";
            helper.OnEnabled.AddListener(() => fired += "enabled ");
            helper.OnEnabledNextFrame.AddListener(() => fired += "next ");
            helper.OnDisabled.AddListener(() => fired += "disabled ");
            helper.OnSelected.AddListener(() => fired += "selected ");
            helper.gameObject.SetActive(true);
            Host.Frame();
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(helper.gameObject);
            helper.gameObject.SetActive(false);
            // Enabling fires OnEnabled, the next frame fires OnEnabledNextFrame, selecting fires
            // OnSelected, and deactivating fires OnDisabled, in that order.
            Assert.Equal("enabled next selected disabled ", fired);
        }

        /// <summary>
        /// Both jets run from rest for 1.0 s in all (0.1 + 0.1 + 0.8). That costs about 10 of the
        /// 100 fuel, and the thrust is stronger late than early. One jet turns the paddle and pans
        /// the engine sound. The mouse, touch and empty-tank cases are checked last.
        /// </summary>
        [Fact]
        public void JetsBurnFuelAndMoveThePaddle()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            Body.velocity = Vector2.zero;
            Press("Left", "Right");
            Host.Run(0.1f);
            var start = Body.velocity.y;
            Host.Run(0.1f);
            var early = Body.velocity.y - start;
            Host.Run(0.8f);
            Assert.True(Paddle.LEFT_ENGINE && Paddle.RIGHT_ENGINE);
            Assert.InRange(Paddle.FUEL, 89f, 91f);
            var late = Body.velocity.y;
            Host.Run(0.1f);
            // Gain in the last 0.1 s must exceed 1.2 times the gain in the second 0.1 s. So after
            // 1 s of burning, the push is larger than just after ignition.
            Assert.True(Body.velocity.y - late > 1.2f * early);
            Assert.True(Body.velocity.y > 5f);
            // With both jets on, the paddle gains no spin, so the two sides are balanced.
            Assert.Equal(0f, Body.angularVelocity);
            Assert.True(Find("LeftEngine").activeSelf && Find("RightEngine").activeSelf);
            Assert.True(Find<AudioSource>("EngineLoop").isPlaying);
            Assert.False(Find<AudioSource>("EngineIntro").isPlaying);
            Assert.Equal(0f, Find<AudioSource>("EngineLoop").panStereo);
            Assert.True(Find("Eyes").transform.localPosition.y > 0);
            Assert.False(Find<ParticleSystem>("LeftSmoke").emission.enabled);
            // Smoke emission is off until the smoke trigger touches a wall. The check before the
            // touch makes sure it is the contact that turns it on.
            Host.Touch(Find("SmokeTrigger"), Find("Wall"));
            Host.Frame();
            Assert.True(Find<ParticleSystem>("LeftSmoke").emission.enabled);

            Release("Right");
            Host.Run(0.5f);
            // With only the left jet firing, angular velocity is negative and the loop pans fully
            // left (-1). The right flame object is no longer active.
            Assert.True(Body.angularVelocity < 0f);
            Assert.Equal(-1f, Find<AudioSource>("EngineLoop").panStereo);
            Assert.Null(GameObject.Find("RightEngine"));
            Release("Left");
            Host.Run(0.5f);
            Assert.Equal(PaddleAudioState.STOPPED, Paddle.GetComponent<PaddleEngineAudio>().state);

            // Mouse button 1 alone lights the right jet. A stationary touch at (100, 100) lights
            // only the left one. Two frames are run so the input is read.
            Host.SetMouseButton(1, true);
            Host.Run(2 * Host.FrameTime);
            Assert.True(Paddle.RIGHT_ENGINE);
            Host.SetMouseButton(1, false);
            Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100), phase = TouchPhase.Stationary });
            Host.Run(2 * Host.FrameTime);
            Assert.True(Paddle.LEFT_ENGINE && !Paddle.RIGHT_ENGINE);
            Host.SetTouches();

            // With FUEL at 0, a press leaves the left jet off. The outfit checks confirm that the
            // first outfit is the one worn.
            Paddle.FUEL = 0;
            Press("Left");
            Assert.False(Paddle.LEFT_ENGINE);
            Assert.True(Find("Outfit1").activeSelf);
            Assert.Null(GameObject.Find("Outfit2"));
        }

        /// <summary>
        /// A coin is counted and removed at once, and its feedback object is gone within 0.6 s. A
        /// fuel pickup applies on contact, with no frame run: from 70 it leaves FUEL at 100. Both
        /// pickups are counted in the saved stats.
        /// </summary>
        [Fact]
        public void PickupsAddCoinsAndFuel()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            Host.Touch(Paddle.gameObject, Find("Coin1"));
            Host.Frame();
            Assert.Equal(1, Paddle.COINS);
            Assert.Null(GameObject.Find("Coin1"));
            Assert.True(Paddle.transform.Find("audio").GetComponent<AudioSource>().isPlaying);
            Assert.NotNull(GameObject.Find("CollectFeedback(Clone)"));
            Host.Run(0.6f);
            Assert.Null(GameObject.Find("CollectFeedback(Clone)"));

            Paddle.FUEL = 70;
            Host.Touch(Paddle.gameObject, Find("Fuel"));
            Assert.Equal(100f, Paddle.FUEL);
            Assert.Equal(1, Stat(FJStat.COINS_COLLECTED));
            Assert.Equal(1, Stat(FJStat.FUEL_COLLECTED));
            Host.Frame();
            // The debug HUD is switched on by hand. After one frame it shows coins as an integer
            // and fuel with two decimals.
            Game.HUD.transform.Find("DebugHud").gameObject.SetActive(true);
            Host.Frame();
            Assert.Equal("Coins: 1", Text("DebugCoins"));
            Assert.Equal("Fuel: 100.00", Text("DebugFuel"));
        }

        /// <summary>
        /// Holding on a pad for 1 s fills its slider to about half of the 2 s hold. Leaving early
        /// resets it, with the pad still not completed and the slider hidden. A full landing on
        /// both pads with coins 1 to 3 ends the level with a silver result, and its time is saved.
        /// </summary>
        [Fact]
        public void LandingCompletesTheLevelWithItsResult()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            var arrow = Paddle.GetComponentInChildren<Radar>().arrow;
            Assert.True(arrow.activeSelf);
            var pad = Find("pad");
            Host.Touch(Paddle.gameObject, pad);
            Host.Run(1f);
            Assert.InRange(Paddle.landingSlider.value, 0.4f, 0.6f);
            Host.Leave(Paddle.gameObject, pad);
            Host.Run(2f);
            Assert.False(pad.GetComponent<LandingController>().completed);
            Assert.False(Paddle.landingSlider.gameObject.activeSelf);

            // Coins 1 to 3 are touched without running frames, so all three pickups apply before
            // the landings start.
            for (int i = 1; i <= 3; i++) Host.Touch(Paddle.gameObject, Find("Coin" + i));
            Land();
            Assert.True(pad.GetComponent<LandingController>().completed);
            Assert.Equal("pad_done", pad.GetComponent<SpriteRenderer>().sprite.name);
            Assert.False(arrow.activeSelf);
            Assert.Equal(GameState.RESULTS, Game.gameState);
            Assert.Equal("1", Text("Objectives"));
            Assert.Equal("2", Text("ObjectivesTotal"));
            Assert.True(Find("ResultPanel").activeSelf);
            Assert.Equal("* NEW SILVER RECORD *", Text("RecordText"));
            Assert.Equal(LevelResultTrophy.SILVER.Color(), Find<Image>("Trophy").color);
            Assert.Equal("100.00", Text("FuelValue"));
            Assert.Null(GameObject.Find("OldResult"));
            var time = SaveData.Save.GetLevelResult("level_1_1").time;
            Assert.Equal(FJUtils.FormatTime(time), Text("TimeValue"));
            // Two landings were completed, one on each pad in Land, so the landing stat is 2.
            Assert.Equal(2, Stat(FJStat.TIMES_LANDED));

            // a faster silver run: a new record, the old one beside it
            Click("ResultRestart");
            // The restart is a new run of the same level. The result panel then shows this run's
            // record and the previous run's time, trophy and 3 coins beside it.
            WaitForScene("level_1_1");
            SkipIntro();
            for (int i = 1; i <= 3; i++) Host.Touch(Paddle.gameObject, Find("Coin" + i));
            Land();
            Assert.Equal("* NEW SILVER RECORD *", Text("RecordText"));
            Assert.Equal(FJUtils.FormatTime(time), Text("OldTime"));
            Assert.Equal(LevelResultTrophy.SILVER.Color(), Find<Image>("OldTrophy").color);
            Assert.Equal("3", Text("OldCoins"));
        }

        /// <summary>
        /// Counts how often the "Activate" sound starts over 480 frames: 2. A hit at strength 2 on
        /// the wall is survived, but one at 20 on the pad explodes the paddle and shatters both.
        /// The dead panel appears only after about a second. Two more restarts check death by the
        /// field and by shattered glass.
        /// </summary>
        [Fact]
        public void CrashesExplodeThePaddle()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            var activate = Find<AudioSource>("Activate");
            var switchedOn = 0;
            for (int i = 0; i < 8 * 60; i++)
            {
                var was = activate.isPlaying;
                Host.Frame();
                // A start is counted only when the sound goes from not playing to playing, so one
                // long play counts once.
                if (activate.isPlaying && !was) switchedOn++;
            }
            Assert.Equal(2, switchedOn);
            Host.Hit(Paddle.gameObject, Find("Wall"), 2f);
            Assert.True(Paddle.ALIVE);
            Host.Hit(Paddle.gameObject, Find("pad"), 20f);
            Assert.False(Paddle.ALIVE);
            Assert.True(Find<SpriteShatter.Shatter>("pad").broken);
            Assert.True(Find<SpriteShatter.Shatter>("Body").broken);
            Assert.Equal(GameState.DEAD, Game.gameState);
            Assert.NotNull(GameObject.Find("Explosion(Clone)"));
            Assert.True(Event("level_1_1_explode_velocity"));
            Host.Frame();
            // The pad's light child is gone one frame after the explosion, not in the same frame.
            Assert.Null(Find("pad").transform.Find("light"));
            Assert.Null(GameObject.Find("DeadPanel"));
            Host.Run(1.1f);
            Assert.True(Find("DeadPanel").activeSelf);
            Assert.Null(GameObject.Find("Alive"));
            Assert.Equal(1, Stat(FJStat.TIMES_EXPLODED));

            Click("DeadRestart");
            WaitForScene("level_1_1");
            SkipIntro();
            Host.Touch(Paddle.gameObject, Find("Field"));
            Assert.False(Paddle.ALIVE);
            Assert.True(Find<AudioSource>("Spark").isPlaying);
            Host.Run(1.1f);
            Assert.Equal(1, Stat(FJStat.TIMES_SHOCKED));

            Click("DeadRestart");
            WaitForScene("level_1_1");
            SkipIntro();
            // The glass shatters on a weak hit of 1, yet the paddle survives that frame. It dies
            // within 0.6 s.
            Host.Hit(Find("Glass"), Find("Wall"), 1f);
            Assert.True(Find<SpriteShatter.Shatter>("Glass").broken);
            Assert.Equal(1, Stat(FJStat.TIMES_SHATTERED));
            Assert.True(Paddle.ALIVE);
            Host.Run(0.6f);
            Assert.False(Paddle.ALIVE);
            // Three deaths in this test, the field shock included, leave the explosion total at 3.
            // So each of these deaths also counts as an explosion.
            Assert.Equal(3, Stat(FJStat.TIMES_EXPLODED));
        }

        /// <summary>
        /// Resting on the ground with an empty tank fires "no_fuel" at once. After 4.5 s there is
        /// still no dead panel, but by 5.5 s the game is DEAD. Refuelling even then still sends the
        /// recovery event.
        /// </summary>
        [Fact]
        public void OutOfFuelAtRestEndsTheGameAfterFiveSeconds()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            Body.velocity = new Vector2(0, -1);
            Host.Land(Paddle.gameObject, Find("Ground"));
            Assert.True(Paddle.ALIVE);
            Paddle.FUEL = 0;
            Host.Frame();
            Assert.True(Event("level_1_1_no_fuel"));
            Host.Run(4.5f);
            Assert.Null(GameObject.Find("DeadPanel"));
            Host.Run(1f);
            Assert.True(Find("DeadPanel").activeSelf);
            Assert.Equal(GameState.DEAD, Game.gameState);
            Assert.True(Event("level_1_1_really_no_fuel"));
            Paddle.FUEL = 10;
            Host.Frame();
            Assert.True(Event("level_1_1_no_fuel_recovery"));
        }

        /// <summary>
        /// At FUEL 4 of 100, the HUD text is "4.00" in red and the slider value is 4. The fill
        /// colour is Lerp(red, green, 0.04), its fraction of a full tank. A HUD coin icon turns
        /// white once that coin is taken.
        /// </summary>
        [Fact]
        public void HudShowsTimeFuelObjectivesAndCoins()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            Host.Run(1f);
            Assert.StartsWith("00:01.", Text("Timer"));
            Assert.Equal("2", Text("ObjectivesTotal"));
            Assert.Equal(1f, Find<CanvasGroup>("FuelPanel").alpha);
            Assert.NotEqual(Color.white, Find<Image>("HudCoin1").color);
            Paddle.FUEL = 4;
            Host.Frame();
            Assert.Equal("4.00", Text("FuelText"));
            Assert.Equal(Color.red, Find<Text>("FuelText").color);
            Assert.Equal(4f, Find<Slider>("FuelSlider").value);
            Assert.Equal(Color.Lerp(Color.red, Color.green, 0.04f), Find<Image>("FuelFill").color);
            Host.Touch(Paddle.gameObject, Find("Coin1"));
            Host.Frame();
            Assert.Equal(Color.white, Find<Image>("HudCoin1").color);
            Assert.NotEqual(Color.white, Find<Image>("HudCoin2").color);
        }

        /// <summary>
        /// Pausing sets timeScale to 0 and mutes the sfx mixer group at -80 dB. The paddle's
        /// ELAPSED does not move during 1 s of running. Resume leaves the pause panel up while it
        /// closes, and only after 1.1 s are time and sound back.
        /// </summary>
        [Fact]
        public void PauseStopsTimeUntilResumed()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            var mixer = Game.GetComponent<MixerSettings>().masterMixer;
            Click("PauseButton");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Find("LevelCamera").activeSelf);
            mixer.GetFloat("sfxVolume", out var muted);
            Assert.Equal(-80f, muted);
            var elapsed = Paddle.ELAPSED;
            Host.Run(1f);
            Assert.Equal(elapsed, Paddle.ELAPSED);
            Click("Resume");
            Assert.True(Find("PausePanel").activeSelf);
            Host.Run(1.1f);
            Assert.Null(GameObject.Find("PausePanel"));
            Assert.Equal(1f, Time.timeScale);
            mixer.GetFloat("sfxVolume", out var sfx);
            Assert.Equal(0f, sfx);
        }

        /// <summary>
        /// After ResultNext the loading slider mirrors the blit's progress while the next level
        /// loads. RestartPhase goes back to level_1_1 in CHALLENGE mode with no level results. The
        /// pause menu then leads to the start menu.
        /// </summary>
        [Fact]
        public void RestartNextLevelAndMenu()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            Land();
            Click("ResultNext");
            var blit = Find<SimpleBlit>("Main Camera");
            Host.Run(0.5f);
            Assert.Equal(SimpleBlit.States.RUNNING, blit.state);
            Assert.Equal(blit.Progress, Find<Slider>("LoadingSlider").value);
            WaitForScene("level_1_2");
            Game.RestartPhase();
            WaitForScene("level_1_1");
            Assert.Equal(GameController.GameMode.CHALLENGE, GameController.Mode);
            Assert.Equal(0, GameController.PhaseResult.ResultCount);
            Click("PauseButton");
            Click("PauseMenu");
            WaitForScene("menu");
            Assert.True(Find("StartMenu").activeSelf);
        }

        /// <summary>
        /// Opening Achievements first checks that Play still works after it. A restart after about
        /// 1 s of play leaves roughly that time, 1.1 to 1.3 s, as bonus time for level 1. Six
        /// levels with five coins each give 30 coins and gold. The phase time equals the sum of
        /// level times plus bonus times.
        /// </summary>
        [Fact]
        public void ChallengePlaysThePhaseAgainstTheClock()
        {
            FingerJetsPrefs.TutorialCompleted = true;
            Load("menu");
            Click("Achievements");
            Click("Play");
            Host.Run(0.2f);
            Click("Challenge");
            WaitForScene("level_1_1");
            Assert.Equal(GameController.GameMode.CHALLENGE, GameController.Mode);
            Assert.True(Find("ChallengeBadge").activeSelf);
            SkipIntro();
            Host.Run(1f);
            Click("PauseButton");
            Click("PauseRestart");
            WaitForScene("level_1_1");
            Assert.InRange(GameController.PhaseResult.bonusTime[0], 1.1f, 1.3f);
            for (int level = 1; level <= 6; level++)
            {
                WaitForScene("level_1_" + level);
                SkipIntro();
                for (int i = 1; i <= 5; i++) Host.Touch(Paddle.gameObject, Find("Coin" + i));
                Land();
                Host.Run(0.5f);
            }
            Assert.True(Find("PhaseResultPanel").activeSelf);
            var result = SaveData.Save.GetPhaseResult("1");
            Assert.Equal(LevelResultTrophy.GOLD, result.trophy);
            Assert.Equal(30, result.coins);
            Assert.Equal(6, result.ResultCount);
            // The saved phase time must equal every level's time plus every bonus, to three
            // decimals, so nothing else is added.
            Assert.Equal(result.Results.Sum(r => r.time) + result.bonusTime.Sum(), result.time, 3);
            Assert.Equal(FJUtils.FormatTime(result.time), Text("PhaseTimeValue"));
            Assert.Equal("Phase 1", Text("PhaseText"));
            Assert.Equal("30", Text("CoinValue"));
            Assert.Equal("* NEW GOLD RECORD *", Text("PhaseRecordText"));
            Assert.Equal("1-1", Find("Grid1").transform.Find("Level").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.StartsWith("+", Find("Grid1").transform.Find("BonusBox/Bonus").GetComponent<TMPro.TextMeshProUGUI>().text);
            // The rank text is only checked after one more frame.
            Host.Frame();
            Assert.Contains("#1", Text("Rank"));
            Assert.True(Host.AnalyticsEvents.Last(e => e.Key == "phase-1_complete").Value.ContainsKey("phase_time"));
            foreach (var id in new[] { "ANDROID_ACHIEVEMENT_ID_07", "ANDROID_ACHIEVEMENT_ID_20", "ANDROID_ACHIEVEMENT_ID_23" })
                Social.LoadAchievements(all => Assert.Contains(all, a => a.id == id && a.completed));
            var panel = Find<PhaseResultPanel>("PhaseResultPanel");
            // With ResultCount lowered to 5 and the panel redrawn, only five grid rows stay
            // active, labelled 1-1 to 1-5.
            panel.result.ResultCount = 5;
            panel.UpdateResult();
            Assert.Equal(new[] { "1-1", "1-2", "1-3", "1-4", "1-5" }, Enumerable.Range(1, 6).Select(i => Find("Grid" + i).transform.Find("Level"))
                .Where(level => level.gameObject.activeSelf).Select(level => level.GetComponent<TMPro.TextMeshProUGUI>().text));

            Click("PhaseLeaderboard");
            WaitForScene("menu");
            Assert.True(Find("LeaderboardPanel").activeSelf);
            Assert.Equal("GOLD LEADERBOARD", Text("LeaderboardText"));
            Assert.Equal("Player", Find("Scores").GetComponentInChildren<LeaderboardRow>().Name.text);
        }

        /// <summary>
        /// One level played and left for the menu counts as one game, both in total and under this
        /// install's ID. The 1 s with both jets shows as 10 fuel used, and play time falls between
        /// 5 and 8.
        /// </summary>
        [Fact]
        public void EachLevelCountsItsGameOnce()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            Press("Left", "Right");
            Host.Run(1f);
            Release("Left", "Right");
            Land();
            Game.LoadMenu();
            WaitForScene("menu");
            Assert.Equal(1, Stat(FJStat.GAMES_PLAYED));
            Assert.Equal(10, Stat(FJStat.FUEL_USED));
            Assert.InRange(Stat(FJStat.PLAY_TIME), 5, 8);
            Assert.Equal(1, SaveData.Save.GetNumberStat(FJStat.GAMES_PLAYED, FingerJetsPrefs.InstallID));
        }

        /// <summary>
        /// The start event is sent during EnterLevel, before the intro ends. It carries the mode as
        /// text, a full tank and zero coins, and has no phase_time outside a challenge.
        /// </summary>
        [Fact]
        public void AnalyticsEventsCarryTheGameState()
        {
            EnterLevel("level_1_1");
            var start = Host.AnalyticsEvents.First(e => e.Key == "level_1_1_start").Value;
            Assert.Equal("CASUAL", start["mode"]);
            Assert.Equal(100f, start["fuel"]);
            Assert.Equal(0, start["coins"]);
            Assert.True(start.ContainsKey("time") && start.ContainsKey("game"));
            Assert.False(start.ContainsKey("phase_time"));
        }

        /// <summary>
        /// With the remote chance at 1, no ad is shown through the first five games. The fifth
        /// ResetLevel, which starts game 6, shows exactly one. The next reset adds none.
        /// </summary>
        [Fact]
        public void AnAdShowsAfterTheFifthGameWhenTheChanceAllows()
        {
            Host.SetRemoteSetting("AdvertisementChance", 1f);
            EnterLevel("level_1_1");
            for (int game = 2; game <= 6; game++)
            {
                Assert.Equal(0, Host.AdsShown);
                Game.ResetLevel();
                // Waiting for the reload is what starts the next game before the ad count is
                // checked again.
                WaitForScene("level_1_1");
            }
            Assert.Equal(1, Host.AdsShown);
            Game.ResetLevel();
            WaitForScene("level_1_1");
            Assert.Equal(1, Host.AdsShown);
        }

        /// <summary>
        /// Both confined cameras use the level's Bounds. The close camera's size is 1080 / 32 * 0.5
        /// / 3 = 5.625. Near a wall the mix favours camera 0. Far away and moving fast it favours
        /// camera 1, which frames the paddle left of centre when moving right.
        /// </summary>
        [Fact]
        public void CameraFollowsAndMixesByWhatIsNear()
        {
            EnterLevel("level_1_1");
            var mixing = Find<CinemachineMixingCamera>("CameraRig");
            Assert.Same(Find<PolygonCollider2D>("Bounds"), Find<CinemachineConfiner>("CloseCam").m_BoundingShape2D);
            Assert.Same(Find<PolygonCollider2D>("Bounds"), Find<CinemachineConfiner>("lander cam").m_BoundingShape2D);
            Assert.Equal(Paddle.transform, Find<CinemachineVirtualCamera>("FarCam").Follow);
            Assert.Equal(1080 / 32f * 0.5f / 3f, Find<CinemachineVirtualCamera>("CloseCam").m_Lens.OrthographicSize);
            SkipIntro();
            // Gravity is turned off so the paddle stays where it is placed and the mix weights
            // depend only on position and velocity.
            Body.gravityScale = 0;
            Body.velocity = new Vector2(0.1f, 0);
            Paddle.transform.position = Find("Wall").transform.position;
            Host.Run(4f);
            Assert.True(mixing.m_Weight0 > 0.9f);
            Paddle.transform.position = new Vector3(100, 100, 0);
            Body.velocity = new Vector2(10, 0);
            Host.Run(1f);
            Assert.True(mixing.m_Weight1 > 0.9f);
            Assert.True(Find<CinemachineFramingTransposer>("FarCam").m_ScreenX < 0.5f);
            var camera = Find("Main Camera").transform;
            camera.position = new Vector3(2, 0, 0);
            Host.Frame();
            // With the camera at (2, 0, 0), the background sits at (1, 0, 20): half the camera's
            // x, at depth 20.
            Assert.Equal(new Vector3(1, 0, 20), Find("Background").transform.position);
        }

        /// <summary>
        /// The rope hangs from the pendulum as a chain of four linked bodies. After 3.5 s the
        /// pendulum is turning at 570 to 600, just under its 600 threshold. Burning links, then the
        /// head, frees the lower parts to fall.
        /// </summary>
        [Fact]
        public void PendulumSwingsAndBurns()
        {
            EnterLevel("level_1_1");
            Assert.InRange(Find<Animator>("ElectricField").normalizedTime, 0.0001f, 1f);
            var rope = Find("Rope").transform;
            Assert.Equal(4, rope.childCount);
            Assert.Equal(new Vector3(0, -6, 0), Find("Head").transform.localPosition);
            Assert.Equal(600f, Find<PendulumMotor>("Pendulum").velocityThreshold);
            Assert.Equal(Find<Rigidbody2D>("Pendulum"), rope.GetChild(0).GetComponent<HingeJoint2D>().connectedBody);
            Assert.Equal(rope.GetChild(0).GetComponent<Rigidbody2D>(), rope.GetChild(1).GetComponent<HingeJoint2D>().connectedBody);
            Host.Run(3.5f);
            Assert.NotEqual(0f, Find("Pendulum").transform.eulerAngles.z);
            Assert.InRange(Find<Rigidbody2D>("Pendulum").angularVelocity, 570f, 600f);

            // Two rope links touch the burner, but only one burn is counted. Link 1's joint is
            // released, while link 3's joint stays enabled.
            Host.Touch(rope.GetChild(1).gameObject, Find("Burner"));
            Host.Touch(rope.GetChild(2).gameObject, Find("Burner"));
            Assert.False(rope.GetChild(1).GetComponent<HingeJoint2D>().enabled);
            Assert.True(rope.GetChild(3).GetComponent<HingeJoint2D>().enabled);
            Assert.Equal(1, Stat(FJStat.PENDULUMS_BURNED));

            Host.Touch(Find("Head"), Find("Burner"));
            Assert.False(Find<FixedJoint2D>("HeadJoint").enabled);
            Assert.True(Find("BurnEffects").activeSelf);
            Host.Run(5.1f);
            Assert.Null(GameObject.Find("BurnEffects"));
            Assert.True(Find<Rigidbody2D>("Head").velocity.y < 0);
            Assert.True(rope.GetChild(3).GetComponent<Rigidbody2D>().velocity.y < 0);
            // The top link, still joined to the pendulum, is at rest while the freed head and
            // bottom link fall.
            Assert.Equal(Vector2.zero, rope.GetChild(0).GetComponent<Rigidbody2D>().velocity);

            var ellipse = Find<EllipseRenderer>("Ellipse");
            Assert.Equal(13, Find<LineRenderer>("Ellipse").positionCount);
            // The follower sits where the ellipse is evaluated one frame's step behind its current
            // progress.
            Assert.Equal(ellipse.ellipse.Evaluate(ellipse.followProgress - ellipse.followSpeed * Time.deltaTime), Find("Follower").transform.localPosition);
            Assert.Equal(4, Find<PolygonCollider2D>("Bounds").points.Length);
            Assert.Equal(new Vector3(-4.5f, 0, 0), Find("Left").transform.localPosition);
            var pad = Find<LandingController>("pad");
            pad.Direction = LandingController.PadDirection.LEFT;
            // The pad is turned to LEFT, and after validation its z rotation is 15 degrees.
            Host.Validate(pad);
            Assert.Equal(15f, pad.transform.eulerAngles.z, 3);
        }
    }
}
