/*
 * Builds every scene in code as a method registered with Host under the scene's name: Menu for
 * "menu", Tutorial for "tutorial" and Level for each of the eighteen level names held by the three
 * phases. The Build helpers create objects, components and UI widgets, and their Add callbacks
 * fill each component's fields. Game builds the gameplay rig shared by levels and the tutorial:
 * GameController with its HUD and result panels, the Cinemachine camera rig, the main camera and
 * the paddle. Level and Tutorial then add their own objects and look the paddle up by tag. Objects
 * passed through Host.MarkAsset serve as templates for prefab fields, and several wired components
 * are passed to Host.Validate.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Purchasing;
using UnityEngine.Timeline;
using UnityEngine.UI;
using static FingerJets.Play.Build;

namespace FingerJets.Play
{
    // The game's scenes, built in code as the editor's scene files would hold them: the game's components wired
    // field by field. Art is blank placeholders. Build order: "menu", "tutorial", "level_1_1" ... "level_3_6".
    public static class Scenes
    {
        /// <summary>
        /// The paddle and all its children sit on this layer, and each landing pad's mask is built
        /// from it: 1 &lt;&lt; 8 = 256.
        /// </summary>
        public const int PaddleLayer = 8;

        // The game's data: the three phases (FJPhase assets).
        public static readonly FJPhase[] Phases = Many(3, Phase);

        /// <summary>
        /// For i = 1 this gives asset "Phase2", number "2", option "PHASE 2", name "Live Wires" and
        /// levels "level_2_1" to "level_2_6".
        /// </summary>
        static FJPhase Phase(int i)
        {
            var phase = ScriptableObject.CreateInstance<FJPhase>();
            phase.name = "Phase" + (i + 1);
            phase.PhaseNumber = (i + 1).ToString();
            phase.Option = "PHASE " + (i + 1);
            phase.Name = new[] { "Liftoff", "Live Wires", "Swing Time" }[i];
            phase.Levels = Enumerable.Range(1, 6).Select(l => string.Format("level_{0}_{1}", i + 1, l)).ToList();
            return phase;
        }

        public static void Register()
        {
            // Every level name is registered with the same Level builder, so all eighteen level
            // scenes are built alike.
            Host.AddScene("menu", Menu);
            Host.AddScene("tutorial", Tutorial);
            foreach (var phase in Phases)
                foreach (var level in phase.Levels) Host.AddScene(level, Level);
        }

        /// <summary>
        /// Builds a grid or challenge button labelled with its own name, carrying badge, time and
        /// trophy children. A click calls the MenuLevelButton's GoToLevel.
        /// </summary>
        static MenuLevelButton LevelButton(string name, Transform parent, bool challenge)
        {
            var go = UI(name, parent);
            go.Add<TextMeshProUGUI>(t => t.text = name);
            // The button starts non-interactable, so the "click" command refuses it until
            // something enables it.
            var button = go.Add<Button>(b => b.interactable = false);
            var mlb = go.Add<MenuLevelButton>(m =>
            {
                m.isChallenge = challenge;
                m.fullText = challenge;
                m.badgeText = Label("Badge", go.transform);
                m.elapsedTextTMPro = Label("Time", go.transform);
                m.trophyIcon = Image("Trophy", go.transform);
            });
            // The listener is added only after Add returns, because it needs the MenuLevelButton
            // instance.
            button.onClick.AddListener(mlb.GoToLevel);
            return mlb;
        }

        static LevelGrid Grid(string name, Transform parent)
        {
            var grid = UI(name, parent).Add<LevelGrid>();
            // Six buttons, Level1 to Level6, one for each level in a phase.
            for (int i = 0; i < 6; i++) LevelButton("Level" + (i + 1), grid.transform, false);
            return grid;
        }

        static void Menu()
        {
            var menuObject = Obj("MenuController");
            var mc = menuObject.Add<MenuController>();
            var loader = menuObject.Add<AsyncLoader>();
            var mixer = menuObject.Add<MixerSettings>(m => m.masterMixer = new UnityEngine.Audio.AudioMixer());
            menuObject.Add<StatsHandler>();
            menuObject.Add<AchievementHandler>();
            menuObject.Add<LeaderboardHandler>();
            menuObject.Add<ControllerRefocus>();
            menuObject.Add<ChangeTextOnPC>(c => c.Text = "Press Escape to go back");
            menuObject.Add<DynamicTimeline>();
            menuObject.Add<SteamBehaviorController>();

            var music = Obj("BGMusic");
            music.Add<BGMusicPlayer>(p =>
            {
                p.Source = Audio(music, 0);
                // Mono clips at 44100 Hz, with tune i lasting 20 + i seconds: tune0 has 882000
                // samples (20 s), tune2 has 970200 (22 s).
                p.Tunes = Many(3, i => AudioClip.Create("tune" + i, 44100 * (20 + i), 1, 44100, false));
                p.FadeInTime = 2;
                p.FadeOutTime = 2;
            });

            var canvasObject = UI("Canvas", null);
            var canvas = canvasObject.Add<Canvas>();
            var events = Obj("EventSystem");
            var eventSystem = events.Add<EventSystem>();
            events.Add<DragEnhancedInputModule>();
            events.Add<DragScaler>(d => { d.eventSystem = eventSystem; d.canvas = canvas; });
            var root = canvasObject.transform;

            var start = UI("StartMenu", root);
            // Only StartMenu starts active; the other panels are created inactive, so
            // GameObject.Find and Show do not see them until a switch shows them.
            var world = UI("WorldSelect", root, false);
            var levelSelect = UI("LevelSelect", root, false);
            var options = UI("Options", root, false);
            var stats = UI("Stats", root, false);
            var board = UI("LeaderboardPanel", root, false);
            mc.MenuCanvas = canvasObject;
            // The Play button's LoadFirstScreen leads to WorldSelect, the phase scroller.
            mc.FirstScreen = world;
            loader.loadingSlider = Slider("LoadingSlider", root, 0, 1, null, false);
            loader.loadingText = Label("LoadingText", root);

            // Start menu
            var play = Button("Play", start.transform, mc.LoadFirstScreen, "PLAY");
            Button("OptionsButton", start.transform, () => mc.SwitchMenuCanvas(options), "OPTIONS");
            Button("StatsButton", start.transform, () => mc.SwitchMenuCanvas(stats), "STATS");
            var panel = board.Add<LeaderboardPanel>();
            // The Leaderboards button always opens the panel on PHASE_1_BRONZE.
            Button("Leaderboards", start.transform, () => panel.DisplayPanel(LeaderboardHandler.Leaderboard.PHASE_1_BRONZE), "LEADERBOARDS");
            // These buttons are made without a callback because the component that handles the
            // click is added to the button's own object afterwards.
            var achievements = Button("Achievements", start.transform, null, "ACHIEVEMENTS").gameObject.Add<AchievementsButton>();
            achievements.GetComponent<Button>().onClick.AddListener(achievements.ClickButton);
            var exit = Button("Exit", start.transform, null, "EXIT").gameObject.Add<DisableOnPC>();
            exit.GetComponent<Button>().onClick.AddListener(exit.ExitGame);
            start.Add<TipRandomizer>(t =>
            {
                t.Tips = new[] { "TIP: Both jets at once fly straight up.", "TIP: Land softly on every pad.", "TIP: Coins make the trophy." };
                t.TextPro = Label("Tip", start.transform);
            });
            // Play is the first selected button of the start menu.
            start.Add<PanelButtonSelector>(p => p.firstSelected = play);
            var iap = Button("adfree", start.transform, null);
            var adFree = UI("AdFree", start.transform).Add<AdFreeToggle>(a =>
            {
                a.TheIAPButton = iap;
                a.DisableIfAdFree = true;
                a.AdStatus = Label("AdStatus", a.transform);
            });
            // The Toggle is added after AdFreeToggle so its value change can be wired to that
            // component's OnCheckboxChanged.
            adFree.gameObject.Add<Toggle>().onValueChanged.AddListener(adFree.OnCheckboxChanged);
            iap.gameObject.Add<IAPButton>(b =>
            {
                // The IAP button takes its product id from the AdFreeToggle, and its purchase
                // results go back to it.
                b.productId = adFree.product_id;
                b.onPurchaseComplete.AddListener(adFree.OnPurchaseCompleted);
                b.onPurchaseFailed.AddListener(adFree.OnPurchaseFailed);
            });
            var restore = UI("RestorePurchases", start.transform).Add<RestorePurchases>(r => r.Text = Label("RestoreText", r.transform, "Restore Purchase"));
            Button("RestoreButton", restore.transform, restore.RestoreTransactions);

            // Phase scroller
            var scroll = world.Add<ChapterScrollControl>(c =>
            {
                c.Content = (RectTransform)UI("Content", world.transform).transform;
                c.SelectionText = Label("SelectionText", world.transform);
                c.rate = 2000f;
                c.rateSize = 2000f;
            });
            // The ScrollRect scrolls the same Content that ChapterScrollControl moves.
            world.Add<ScrollRect>(s => s.content = scroll.Content);
            var levelSelector = levelSelect.Add<LevelSelector>(l =>
            {
                // The level select starts on phase 1; PhaseSelector is given this LevelSelector
                // for the other phases.
                l.phase = Phases[0];
                l.text = Label("PhaseName", levelSelect.transform);
                l.grid = Grid("Grid", levelSelect.transform);
            });
            Button("LevelSelectBack", levelSelect.transform, () => mc.SwitchMenuCanvas(world), "BACK").gameObject.Add<ButtonPressOnKey>();
            for (int i = 0; i < Phases.Length; i++)
            {
                var phase = Phases[i];
                // Each phase gets one item under Content, named after the phase and placed i
                // widths to the right: with width w, the third phase sits at x = 2w.
                var item = UI(phase.Name, scroll.Content);
                ((RectTransform)item.transform).anchoredPosition = new Vector2(i * scroll.width, 0);
                item.Add<Button>();
                var scrollItem = item.Add<ChapterScrollItem>();
                Button("Option", item.transform, scrollItem.ClickButton, phase.Option);
                var phasePanel = UI("Panel", item.transform, false);
                var selector = UI("Selector", phasePanel.transform);
                var phaseSelector = selector.Add<PhaseSelector>(p =>
                {
                    p.phase = phase;
                    p.optionText = Label("OptionText", selector.transform);
                    p.levelSelector = levelSelector;
                    p.challengeButton = LevelButton("Challenge", selector.transform, true);
                    p.grid = Grid("Grid", selector.transform);
                    p.buttonSelector = phasePanel.Add<PanelButtonSelector>();
                });
                // The challenge button's default GoToLevel listener is replaced, so a click plays
                // the phase challenge instead.
                phaseSelector.challengeButton.GetComponent<Button>().onClick.RemoveAllListeners();
                phaseSelector.challengeButton.GetComponent<Button>().onClick.AddListener(phaseSelector.PlayChallenge);
                Button("Casual", selector.transform, phaseSelector.ShowCasual, "LEVELS");
            }
            var back = Button("WorldBack", world.transform, () => mc.SwitchMenuCanvas(start), "BACK");
            Button("PreviousPhase", world.transform, scroll.Previous, "<");
            Button("NextPhase", world.transform, scroll.Next, ">");
            world.Add<ChapterScrollOnCancel>(c => c.exitButton = back);
            var pages = UI("Pages", world.transform);
            pages.Add<PageButtons>(p =>
            {
                p.Buttons = UI("PageButtonList", pages.transform).transform;
                for (int i = 0; i < Phases.Length; i++)
                {
                    // Page buttons sit 40 apart: Page1 at x = 0, Page2 at 40, Page3 at 80.
                    var page = UI("Page" + (i + 1), p.Buttons).Add<PageButton>();
                    ((RectTransform)page.transform).anchoredPosition = new Vector2(i * 40, 0);
                    page.gameObject.Add<Button>().onClick.AddListener(page.TriggerButton);
                }
                p.Pages = Phases.Length;
                p.Indicator = Label("Indicator", pages.transform, "o");
                p.ScrollControl = scroll;
            });

            // Options
            var optionScroll = UI("OptionScroll", options.transform);
            ((RectTransform)optionScroll.transform).sizeDelta = new Vector2(400, 100);
            var optionList = UI("OptionList", optionScroll.Add<ScrollRect>().transform);
            optionList.Add<VerticalLayoutGroup>();
            optionList.Add<AutoHeight>();
            var handler = options.Add<OptionsHandler>(o =>
            {
                o.mixerSettings = mixer;
                // The creation order of these four widgets sets their sibling order, which the
                // loop below uses to place them.
                o.soundToggle = Toggle("Sound", optionList.transform, o.OnSoundChanged);
                o.sfxSlider = Slider("Sfx", optionList.transform, 0, 1, o.OnSfxChanged);
                o.musicSlider = Slider("Music", optionList.transform, 0, 1, o.OnMusicChanged);
                o.fpsToggle = Toggle("ShowFPS", optionList.transform, o.OnShowFPSChanged);
            });
            foreach (Transform option in optionList.transform)
            {
                option.gameObject.Add<AutoHeightOption>();
                // Rows step down by 30 from y = 35: Sound at 35, Sfx at 5, Music at -25, ShowFPS
                // at -55.
                option.localPosition = new Vector3(0, 35 - 30 * option.GetSiblingIndex(), 0);
            }
            Button("OptionsBack", options.transform, () => mc.SwitchMenuCanvas(start), "BACK").gameObject.Add<ButtonPressOnKey>();
            Label("FPS", root, "60 FPS").gameObject.Add<FPSPrefController>();

            // Stats
            var statRow = Host.MarkAsset(UI("StatRow", null));
            statRow.Add<StatRow>(r =>
            {
                r.Name = Label("Name", statRow.transform);
                r.Value = Label("Value", statRow.transform);
            });
            stats.Add<StatPanel>(s =>
            {
                s.rowParent = UI("Rows", stats.transform).transform;
                s.RowPrefab = statRow.transform;
            });
            Button("StatsBack", stats.transform, () => mc.SwitchMenuCanvas(start), "BACK").gameObject.Add<ButtonPressOnKey>();

            // Leaderboards
            LeaderboardRow Row(GameObject go)
            {
                return go.Add<LeaderboardRow>(r =>
                {
                    r.Rank = Label("Rank", go.transform);
                    r.Name = Label("Name", go.transform);
                    r.Score = Label("Score", go.transform);
                    r.Avatar = UI("Avatar", go.transform).Add<RawImage>();
                });
            }
            panel.Trophy = Image("Trophy", board.transform);
            panel.leaderboardText = Label("LeaderboardText", board.transform);
            panel.PhaseText = Label("PhaseText", board.transform);
            panel.RowPrefab = Row(Host.MarkAsset(UI("LeaderboardRow", null))).transform;
            panel.UserRow = Row(UI("UserRow", board.transform));
            panel.FriendsToggle = Toggle("Friends", board.transform, panel.OnFriendsOnlyToggle);
            // Three time steps, 0 to 2, go to OnTimeSliderChanged.
            panel.TimeSelector = Slider("TimeSlider", board.transform, 0, 2, panel.OnTimeSliderChanged);
            panel.TimeText = Label("TimeText", board.transform);
            panel.leaderboardParent = UI("Scores", board.transform);
            // The three status messages start hidden; the panel holds their objects, not their
            // labels.
            panel.loading = Label("Loading", board.transform, "Loading...", false).gameObject;
            panel.noRecords = Label("NoRecords", board.transform, "No records yet", false).gameObject;
            panel.loadingFailed = Label("LoadingFailed", board.transform, "Loading failed: sign in first", false).gameObject;
            panel.timeScope = UnityEngine.SocialPlatforms.TimeScope.AllTime;
            Button("OpenExternal", board.transform, panel.OpenExternal, "MORE");
            Button("LeaderboardBack", board.transform, () => mc.SwitchMenuCanvas(start), "BACK").gameObject.Add<ButtonPressOnKey>();
        }

        // GameController with its HUD, panels and camera rig, the main camera and the paddle: what a level and the
        // tutorial share.
        static GameController Game()
        {
            // The "GameController" tag is set through Obj's third argument, as with other tagged
            // objects below.
            var gcObject = Obj("GameController", null, "GameController");
            var gc = gcObject.Add<GameController>();
            var mixer = gcObject.Add<MixerSettings>(m => m.masterMixer = new UnityEngine.Audio.AudioMixer());
            gcObject.Add<AdController>();
            gcObject.Add<StatsHandler>();
            gcObject.Add<AchievementHandler>();
            gcObject.Add<LeaderboardHandler>();
            var ui = UI("Canvas", gcObject.transform);
            ui.Add<Canvas>();

            var hud = UI("HUD", ui.transform);
            gc.HUD = hud;
            hud.Add<Animator>().AddEvent("IncrementObjective", "IncrementObjective");
            // Five HUD coin images go to the ElementDisabler that HudRenderer uses as
            // coinDisabler.
            var coinImages = Many(5, i => Image("HudCoin" + (i + 1), hud.transform));
            hud.Add<HudRenderer>(h =>
            {
                h.coinDisabler = hud.Add<ElementDisabler>(d => d.images = coinImages.ToList());
                h.timerText = OldLabel("Timer", hud.transform);
                h.objectivesText = OldLabel("Objectives", hud.transform);
                h.objectivesTotalText = OldLabel("ObjectivesTotal", hud.transform);
                h.fuelText = OldLabel("FuelText", hud.transform);
                h.fuelSlider = Slider("FuelSlider", hud.transform, 0, 100);
                h.fuelImage = Image("FuelFill", hud.transform);
                h.fuel50 = Color.green;
                h.fuel0 = Color.red;
                h.levelText = OldLabel("LevelName", hud.transform);
                h.TimePanel = hud.Add<CanvasGroup>();
                h.ObjectivePanel = UI("ObjectivePanel", hud.transform).Add<CanvasGroup>();
                h.FuelPanel = UI("FuelPanel", hud.transform).Add<CanvasGroup>();
            });
            Host.Validate(hud.GetComponent<ElementDisabler>());
            UI("DebugHud", hud.transform, false).Add<DebugHudRenderer>(d =>
            {
                d.velocityText = OldLabel("DebugVelocity", d.transform);
                d.fuelText = OldLabel("DebugFuel", d.transform);
                d.coinText = OldLabel("DebugCoins", d.transform);
                d.timerText = OldLabel("DebugTimer", d.transform);
                d.scoreText = OldLabel("DebugScore", d.transform);
            });

            var pause = UI("PausePanel", ui.transform, false).Add<PausePanel>();
            // The pause button opens the panel with ForceEnable, and Resume closes it with
            // DelayDisable.
            gc.PauseButton = Button("PauseButton", ui.transform, pause.ForceEnable, "||").gameObject;
            Button("Resume", pause.transform, pause.DelayDisable, "RESUME");
            Button("PauseRestart", pause.transform, gc.ResetLevel, "RESTART");
            Button("PauseMenu", pause.transform, gc.LoadMenu, "MENU");

            // Builds the block that shows a previous result, and hands its labels and trophy out
            // through out parameters. The level and phase result panels each get their own copy.
            GameObject OldResult(Transform parent, out TextMeshProUGUI time, out TextMeshProUGUI fuel, out TextMeshProUGUI coins, out Graphic trophy)
            {
                var old = UI("OldResult", parent);
                time = Label("OldTime", old.transform);
                fuel = Label("OldFuel", old.transform);
                coins = Label("OldCoins", old.transform);
                trophy = Image("OldTrophy", old.transform);
                return old;
            }

            var result = UI("ResultPanel", ui.transform, false);
            gc.resultPanel = result.Add<ResultPanel>(r =>
            {
                r.resultText = Label("ResultText", result.transform, "LEVEL COMPLETE");
                r.recordText = Label("RecordText", result.transform);
                r.recordText.color = Color.green;
                r.disabledCoinColor = new Color(0.3f, 0.3f, 0.3f);
                r.timeValue = Label("TimeValue", result.transform);
                r.fuelValue = Label("FuelValue", result.transform);
                r.coinDots = Image("CoinDots", result.transform);
                r.timeDots = Image("TimeDots", result.transform);
                r.fuelDots = Image("FuelDots", result.transform);
                r.trophy = Image("Trophy", result.transform);
                r.oldResult = OldResult(result.transform, out r.oldTime, out r.oldFuel, out r.oldCoins, out r.oldTrophy);
                r.coins = Many(5, i => Image("Coin" + (i + 1), result.transform)).ToList();
            });
            Button("ResultNext", result.transform, gc.NextLevel, "NEXT");
            Button("ResultRestart", result.transform, gc.ResetLevel, "RESTART");
            Button("ResultMenu", result.transform, gc.LoadMenu, "MENU");

            var phaseResult = UI("PhaseResultPanel", ui.transform, false);
            gc.phaseResultPanel = phaseResult.Add<PhaseResultPanel>(r =>
            {
                var t = phaseResult.transform;
                r.coinText = Label("CoinText", t, "COINS");
                r.resultText = Label("PhaseResultText", t, "PHASE COMPLETE");
                r.phaseText = Label("PhaseText", t);
                r.recordText = Label("PhaseRecordText", t);
                r.recordText.color = Color.green;
                r.recordWithOld = (RectTransform)UI("RecordWithOld", t).transform;
                r.coinValue = Label("CoinValue", t);
                r.timeValue = Label("PhaseTimeValue", t);
                r.fuelValue = Label("PhaseFuelValue", t);
                // Six rows, Grid1 to Grid6. Index i in every grid array below points into the same
                // row, so row i holds level, time, coin image, coin text, bonus (inside a
                // BonusBox) and trophy.
                var rows = Many(6, i => UI("Grid" + (i + 1), t).transform);
                r.gridLevelText = Many(6, i => Label("Level", rows[i]));
                r.gridTimeText = Many(6, i => Label("Time", rows[i]));
                r.gridCoinImg = Many(6, i => Image("CoinImg", rows[i]));
                r.gridCoinText = Many(6, i => Label("Coins", rows[i]));
                r.gridBonusText = Many(6, i => Label("Bonus", UI("BonusBox", rows[i]).transform));
                r.gridTrophy = Many(6, i => (Graphic)Image("Trophy", rows[i]));
                r.trophy = Image("PhaseTrophy", t);
                r.oldResult = OldResult(t, out r.oldTime, out r.oldFuel, out r.oldCoins, out r.oldTrophy);
                r.rankText = Label("Rank", t);
            });
            // This works only because gc.phaseResultPanel was set by the Add call just above.
            Button("PhaseLeaderboard", phaseResult.transform, gc.phaseResultPanel.ShowLeaderboard, "RANKING");
            Button("PhaseRestart", phaseResult.transform, gc.RestartPhase, "RESTART PHASE");
            Button("PhaseMenu", phaseResult.transform, gc.LoadMenu, "MENU");

            gc.deadPanel = UI("DeadPanel", ui.transform, false);
            Button("DeadRestart", gc.deadPanel.transform, gc.ResetLevel, "RETRY");
            Button("DeadMenu", gc.deadPanel.transform, gc.LoadMenu, "MENU");
            gc.loadingSlider = Slider("LoadingSlider", ui.transform, 0, 1, null, false);
            gc.loadingText = Label("LoadingText", ui.transform);

            // Camera rig
            var rig = Obj("CameraRig", gcObject.transform);
            var mixing = rig.Add<CinemachineMixingCamera>();
            // Each virtual camera in the rig gets a framing transposer and a confiner, and is
            // placed under the rig.
            CinemachineVirtualCamera Cam(string name)
            {
                var cam = Obj(name, rig.transform);
                cam.Add<CinemachineFramingTransposer>();
                cam.Add<CinemachineConfiner>();
                return cam.Add<CinemachineVirtualCamera>();
            }
            var close = Cam("CloseCam");
            close.gameObject.Add<PerfectPixel>(p =>
            {
                // Reference of orthographic size 360 at 32 pixels per unit, with an override of
                // 720 at 16.
                p.referenceOrthographicSize = 360;
                p.referencePixelsPerUnit = 32;
                p.overrides = new List<PerfectOverride> { new PerfectOverride { referenceOrthographicSize = 720, referencePixelsPerUnit = 16 } };
            });
            rig.Add<CameraController>(c =>
            {
                // FarCam is created inside the callback, so it is made after CloseCam.
                c.farCam = Cam("FarCam");
                c.closeCam = close;
                c.minDist = 5;
                c.minDistDown = 5;
                c.transitionInTime = 0.5f;
                c.transitionOutTime = 0.5f;
                c.adjustCurve = AnimationCurve.Linear(0, 0, 1, 1);
                c.adjustVelocityMax = 20;
                c.layers = 1;
            });

            var mainCamera = Obj("Main Camera", null, "MainCamera");
            // Orthographic size 9 on the camera tagged "MainCamera".
            mainCamera.Add<Camera>(c => c.orthographicSize = 9);
            mainCamera.Add<SimpleBlit>();
            mainCamera.Add<CinemachineBrain>();
            Obj("Background").Add<ParallaxScroller>(p => p.rate = new Vector3(0.5f, 0.5f, 0));
            Obj("LevelCamera", null, "LevelCamera").Add<CinemachineVirtualCamera>();
            var events = Obj("EventSystem");
            events.Add<EventSystem>();
            // StandaloneInputModule is a PointerInputModule, so the "click" and "drag" commands
            // both find a module in gameplay scenes.
            events.Add<StandaloneInputModule>();
            var ground = Obj("Ground");
            // The ground sits at y = -8, below the landing pads at y = -5.
            ground.transform.position = new Vector3(0, -8, 0);
            ground.Collider(false);
            // The paddle comes last so its landing slider can go on the gameplay canvas.
            Paddle(gc, ui.transform);
            return gc;
        }

        static void Paddle(GameController gc, Transform ui)
        {
            var paddle = Obj("Paddle", null, "Paddle");
            // This sets only the root; the loop at the end repeats it for every child created
            // after this line.
            paddle.layer = PaddleLayer;
            paddle.Add<Rigidbody2D>();
            paddle.Collider(false);
            Transform t = paddle.transform;
            var state = paddle.Add<PaddleState>(s =>
            {
                s.ALIVE = true;
                s.FUEL = 100;
                s.landingSlider = Slider("LandingSlider", ui, 0, 1, null, false);
            });
            paddle.Add<PlayerInputController>();
            paddle.Add<PaddleMovementController>(m =>
            {
                m.Power = 20;
                m.Torque = 1;
                m.RampPower = 5;
                m.EngineRampTime = 1;
                m.EngineRamp = AnimationCurve.Linear(0, 0, 1, 1);
            });
            // A parentless template marked as an asset, stored as a Transform.
            var explosion = Host.MarkAsset(Obj("Explosion"));
            paddle.Add<PaddlePickups>(p => p.collect = Host.MarkAsset(Obj("CollectFeedback")));
            paddle.Add<PaddleExploder>(e =>
            {
                e.Explosion = explosion.transform;
                e.ExplosionAudio = Audio("ExplosionAudio", t, 1);
                e.LandAudio = Audio("LandAudio", t, 0.3f);
                e.ExplosionUpFactor = 1;
            });
            // Adds a smoke trigger child with a collider at the given height: "SmokeTrigger" one
            // unit below the paddle and "AntiSmokeTrigger" one unit above.
            SmokeTrigger Smoke(string name, float y)
            {
                var s = Obj(name, t);
                s.transform.localPosition = new Vector3(0, y, 0);
                s.Collider();
                return s.Add<SmokeTrigger>();
            }
            paddle.Add<PaddleRenderManager>(r =>
            {
                // Both engine objects start inactive; PaddleRenderManager also gets the on and off
                // sprites.
                r.leftEngine = Obj("LeftEngine", t, null, false);
                r.leftEngine.Add<SpriteRenderer>();
                r.rightEngine = Obj("RightEngine", t, null, false);
                r.rightEngine.Add<SpriteRenderer>();
                r.OnSprite = new Sprite { name = "engine_on" };
                r.OffSprite = new Sprite { name = "engine_off" };
                // "Alive" starts active and "Dead" inactive.
                r.disableWhenDead = Obj("Alive", t);
                r.enableWhenDead = Obj("Dead", t, null, false);
                r.leftEngineSmoke = Obj("LeftSmoke", t).Add<ParticleSystem>();
                r.rightEngineSmoke = Obj("RightSmoke", t).Add<ParticleSystem>();
                r.smokeTrigger = Smoke("SmokeTrigger", -1);
                r.antiSmokeTrigger = Smoke("AntiSmokeTrigger", 1);
            });
            paddle.Add<PaddleEngineAudio>(a =>
            {
                a.audioSourceIntro = Audio("EngineIntro", t, 0.5f);
                a.audioSourceLoop = Audio("EngineLoop", t, 1f, true);
                a.StartupTime = 0.5f;
                a.CutOffTime = 0.3f;
                a.PanDelay = 0.2f;
            });
            var outfits = Obj("Outfits", t);
            // Two outfit objects under "Outfits".
            paddle.Add<PaddleOutfitSelector>(o => o.Outfits = Many(2, i => Obj("Outfit" + (i + 1), outfits.transform)));
            var body = Obj("Body", t);
            body.Add<SpriteRenderer>();
            body.Add<SpriteShatter.Shatter>();
            var eyes = Obj("Eyes", t);
            eyes.Add<SpriteRenderer>();
            eyes.Add<PaddleEyes>();
            var glass = Obj("Glass", t);
            glass.Collider(false);
            glass.Add<SpriteRenderer>();
            glass.Add<PaddleCollisionTrigger>(g =>
            {
                g.AudioClip = Audio(glass, 0.5f);
                g.shatter = glass.Add<SpriteShatter.Shatter>();
                g.ExplodeDelay = 0.5f;
            });
            // A radar template marked as an asset; RadarMaster on the paddle gets it as its
            // Prefab.
            var radar = Host.MarkAsset(Obj("Radar"));
            radar.Add<Radar>(r =>
            {
                r.arrow = Obj("Arrow", radar.transform);
                r.distanceText = Label("Distance", radar.transform);
            });
            Obj("RadarMaster", t).Add<RadarMaster>(r => r.Prefab = radar.transform);
            // Starts inactive. In levels, the intro timeline's activation track holds it active
            // while the timeline plays.
            Obj("IntroInputDisabler", t, null, false).Add<PlayerInputDisabler>();
            // GetComponentsInChildren with true includes inactive children and the paddle itself,
            // so every part ends on layer 8.
            foreach (var part in paddle.GetComponentsInChildren<Transform>(true)) part.gameObject.layer = PaddleLayer;
        }

        /// <summary>
        /// Builds a tagged collectible with a collider at a world position, plus an "audio" child
        /// at volume 0.4.
        /// </summary>
        static GameObject Pickup(string name, string tag, Vector3 position, Transform parent = null)
        {
            var item = Obj(name, parent, tag);
            item.transform.position = position;
            item.Collider();
            Audio("audio", item.transform, 0.4f);
            return item;
        }

        static void Level()
        {
            var gc = Game();
            // The paddle is found by its tag, set when Game built it.
            var paddle = GameObject.FindWithTag("Paddle").GetComponent<PaddleState>();
            var ready = Label("Ready", gc.HUD.transform.parent);
            ready.gameObject.Add<EventHelper>(e =>
            {
                // The label reads "GET READY" when the intro timeline starts and is hidden on
                // play.
                e.OnTimelineStarted.AddListener(() => ready.text = "GET READY");
                e.OnPlay.AddListener(() => e.gameObject.SetActive(false));
            });
            Obj("ChallengeBadge", gc.HUD.transform.parent).Add<ModeButton>(m => m.Mode = GameController.GameMode.CHALLENGE);

            // Intro: while the timeline plays, its activation track holds the paddle's input disabler active
            var intro = Obj("Intro");
            // A three-second intro that TimelineSkipper can jump through at 1.5 s and 3 s.
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.length = 3;
            timeline.activationTrack.Add(paddle.transform.Find("IntroInputDisabler").gameObject);
            intro.Add<PlayableDirector>(d => d.playableAsset = timeline);
            intro.Add<TimelineSkipper>(s => s.skips = new[] { 1.5f, 3f });

            // Landing pads
            foreach (var x in new[] { 10, -10 })
            {
                // Two pads at y = -5: "Pad1" at x = 10 with inner "pad", and "Pad2" at x = -10
                // with inner "pad2". Each inner object is tagged "Finish".
                var pad = Obj(x > 0 ? "Pad1" : "Pad2");
                pad.transform.position = new Vector3(x, -5, 0);
                var padObject = Obj(x > 0 ? "pad" : "pad2", pad.transform, "Finish");
                padObject.Collider();
                padObject.Add<Animator>();
                padObject.Add<SpriteRenderer>();
                padObject.Add<SpriteShatter.Shatter>();
                Obj("bg", padObject.transform);
                Obj("light", padObject.transform, "LandingLight");
                var lander = padObject.Add<LandingController>(l =>
                {
                    l.normal = new Sprite { name = "pad" };
                    l.done = new Sprite { name = "pad_done" };
                    l.landedNoise = Audio(padObject, 1f);
                    l.text = OldLabel("PadText", gc.HUD.transform);
                    l.landingTexts = new List<LandingText> { new LandingText { StateName = "Landing", Text = "HOLD IT" } };
                    // Only colliders on the paddle layer count: mask 256.
                    l.landingMask = 1 << PaddleLayer;
                    l.Direction = LandingController.PadDirection.NORMAL;
                });
                Host.Validate(lander);
                var landerCam = Obj("lander cam", pad.transform);
                landerCam.Add<CinemachineConfiner>();
                landerCam.Add<CinemachineVirtualCamera>();
            }

            // Five coins at y = 3 and x = 0, 2, 4, 6 and 8; the fuel pickup is at (-3, 3).
            for (int i = 0; i < 5; i++) Pickup("Coin" + (i + 1), "Coin", new Vector3(2 * i, 3, 0));
            Pickup("Fuel", "Fuel", new Vector3(-3, 3, 0));
            Obj("Wall", null, "Wall").Collider(false);

            var bounds = Obj("Bounds", null, "CameraConfiner");
            // A camera confiner 60 wide and 40 high, on the object tagged "CameraConfiner".
            bounds.Add<Confiner>(c => { c.width = 60; c.height = 40; });
            Host.Validate(bounds.GetComponent<Confiner>());

            // Electric field
            var field = Obj("ElectricField");
            field.transform.position = new Vector3(0, 20, 0);
            // A four-second animation with a PlaySound event at 2 s.
            field.Add<Animator>(a =>
            {
                a.length = 4;
                a.AddEvent(2f, "PlaySound");
            });
            field.Add<ElectricField>(e =>
            {
                e.activateSource = Audio("Activate", field.transform, 0.5f);
                e.sparkSource = Audio("Spark", field.transform, 0.5f);
            });
            var edges = field.Add<FieldEdgeUpdater>(f =>
            {
                f.Left = Obj("Left", field.transform);
                f.Right = Obj("Right", field.transform);
                // The field's collider is on the "Field" child tagged "ElectricField".
                f.Quad = Obj("Field", field.transform, "ElectricField");
                f.Quad.Collider();
            });
            Host.Validate(edges);
            var ambience = Obj("Ambience");
            ambience.Add<QueueAudioClip>(q =>
            {
                q.audioSourceIntro = Audio("AmbienceIntro", ambience.transform, 1f);
                q.audioSourceIntro.playOnAwake = true;
                q.audioSourceLoop = Audio("AmbienceLoop", ambience.transform, 2f, true);
            });

            // Pendulum: a rope of burnable links holding a head; a burner burns it
            var pendulum = Obj("Pendulum");
            pendulum.transform.position = new Vector3(-20, 10, 0);
            // The pivot has no gravity and a frozen position; the head body below is frozen too.
            var pivot = pendulum.Add<Rigidbody2D>(b => { b.gravityScale = 0; b.constraints = RigidbodyConstraints2D.FreezePosition; });
            // The link template is marked as an asset and given to Rope as its LinkPrefab.
            var link = Host.MarkAsset(Obj("Link"));
            link.Add<Rigidbody2D>();
            link.Add<HingeJoint2D>();
            link.Collider();
            link.Add<BurnableLink>();
            var rope = Obj("Rope", pendulum.transform).Add<Rope>(r => r.LinkPrefab = link);
            var head = Obj("Head", pendulum.transform);
            var headBody = head.Add<Rigidbody2D>(b => b.constraints = RigidbodyConstraints2D.FreezePosition);
            head.Collider();
            var headJoint = Obj("HeadJoint", head.transform).Add<FixedJoint2D>();
            head.Add<BurnableJoint>(j =>
            {
                // The burn effects and burn camera start inactive.
                j.Effects = Obj("BurnEffects", head.transform, null, false);
                Audio("BurnAudio", j.Effects.transform, 1f);
                j.BurnCam = Obj("BurnCam", head.transform, null, false);
            });
            var motor = pendulum.Add<PendulumMotor>(m => { m.body = pivot; m.headBody = headBody; });
            pendulum.Add<AVReporter>(a => a.Tag = "pendulum");
            var settings = pendulum.Add<PendulumSettings>(p =>
            {
                // PendulumSettings gets Size 6 and references to the rope, head, head joint and
                // motor.
                p.Size = 6;
                p.rope = rope;
                p.Head = head;
                p.HeadJoint = headJoint;
                p.Motor = motor;
            });
            Host.Validate(settings);
            // The burner is tagged "Burner" and has a collider.
            var burner = Obj("Burner", null, "Burner");
            burner.Collider();

            var ellipse = Obj("Ellipse");
            ellipse.Add<LineRenderer>();
            ellipse.Add<EllipseRenderer>(e =>
            {
                // Twelve segments on an ellipse scaled 4 by 2; the follower moves along it at
                // speed 0.25.
                e.segments = 12;
                e.ellipse = new Ellipse { scale = new Vector2(4, 2) };
                e.follower = Obj("Follower", ellipse.transform);
                e.followSpeed = 0.25f;
            });
            Obj("TouchTester").Add<TestThing>();
        }

        static void Tutorial()
        {
            var gc = Game();
            var paddle = GameObject.FindWithTag("Paddle").GetComponent<PaddleState>();
            var canvas = UI("TutorialCanvas", gc.HUD.transform.parent);
            // The tutorial canvas is tagged "TutorialCanvas" and sits on the gameplay canvas.
            canvas.tag = "TutorialCanvas";
            var tutorial = Obj("Tutorial", canvas.transform);
            // CloseCam is looked up with inactive objects included, then given to the tutorial
            // controller.
            var controller = tutorial.Add<TutorialController>(c => c.closeCam = gc.GetComponentInChildren<CameraController>(true).closeCam.gameObject);
            // DeactivateFromCoins is set to 8.
            tutorial.Add<DeactivateFromCoins>(d => d.DeactivateCoins = 8);
            // Steps are created inactive, and so are the hint labels inside them.
            GameObject Step(string name) { return Obj(name, tutorial.transform, null, false); }
            GameObject Hint(GameObject step, string name, string text) { return Label(name, step.transform, text, false).gameObject; }

            var goStraight = Step("GoStraight");
            var standStill = Step("StandStill");
            var angleChange = Step("AngleChange");
            var freePlay = Step("FreePlay");
            goStraight.Add<GoStraightController>(g =>
            {
                g.paddle = paddle;
                g.successSound = Audio("GoStraightSuccess", goStraight.transform, 1f);
                g.BurnTime = 2;
                g.Objectives = 1;
                g.GoodJob = Hint(goStraight, "GoodJob", "GOOD JOB!");
                g.ThatsIt = Hint(goStraight, "ThatsIt", "THAT'S IT!");
                g.LetGo = Hint(goStraight, "LetGo", "LET GO");
                // Each step's NextPhase switches to the next one: GoStraight, then StandStill,
                // then AngleChange, then FreePlay.
                g.NextPhase.AddListener(() => controller.SwitchChild(standStill));
            });
            standStill.Add<StandStillController>(s =>
            {
                s.Paddle = paddle;
                s.VelocityThreshold = 1;
                s.HoverTime = 3;
                s.Success = Audio("StandStillSuccess", standStill.transform, 1f);
                s.ThatsIt = Hint(standStill, "HoverThatsIt", "HOLD STILL!");
                s.GreatJob = Hint(standStill, "GreatJob", "GREAT JOB!");
                s.IndicatorNeedle = (RectTransform)UI("Needle", standStill.transform).transform;
                s.NextPhase.AddListener(() => controller.SwitchChild(angleChange));
            });
            angleChange.Add<AngleChangeController>(a =>
            {
                a.Ticks = 12;
                a.Tick = 3;
                a.LockTime = 3;
                a.Target = Obj("Target", angleChange.transform).transform;
                a.Current = Obj("Current", angleChange.transform).transform;
                a.Paddle = paddle;
                a.Slider = Slider("AngleSlider", angleChange.transform, 0, 1, null, false);
                a.GoodJob = Hint(angleChange, "AngleGoodJob", "GOOD JOB!");
                a.ThatsIt = Hint(angleChange, "AngleThatsIt", "HOLD IT!");
                a.GhostReticle = Obj("GhostReticle", angleChange.transform, null, false);
                a.successNoise = Audio("AngleSuccess", angleChange.transform, 1f);
                a.NextPhase.AddListener(() => controller.SwitchChild(freePlay));
            });
            freePlay.Add<FreePlayController>();
            freePlay.Add<EventHelper>(e => e.OnEnabled.AddListener(controller.DisableDeadZoneHack));
            // Three coins at y = 6 and x = 0, 3 and 6. They sit under the FreePlay step, which
            // starts inactive.
            for (int i = 0; i < 3; i++) Pickup("FreeCoin" + (i + 1), "Coin", new Vector3(3 * i, 6, 0), freePlay.transform);
            // The tutorial starts on the GoStraight step.
            controller.activeChillin = goStraight;
        }
    }
}
