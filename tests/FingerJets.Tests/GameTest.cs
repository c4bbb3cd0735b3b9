using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FingerJets.Play;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FingerJets.Tests
{
    // Each test starts the game anew, as a fresh player process would: engine, scenes, the game's static fields and
    // a data folder of its own.
    public abstract class GameTest : IDisposable
    {
        const BindingFlags Private = BindingFlags.Static | BindingFlags.NonPublic;
        /// <summary>
        /// A fresh folder per test instance, so no test reads another's saves.
        /// </summary>
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "fj-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            var log = Environment.GetEnvironmentVariable("FINGERJETS_LOG");
            // Game errors are dropped unless FINGERJETS_LOG names a file, which is appended to and
            // flushed on each write.
            Console.SetError(log == null ? TextWriter.Null : new StreamWriter(log, true) { AutoFlush = true });
            Start();
            // Seeded after Start, so each test draws the same random numbers.
            UnityEngine.Random.InitState(1);
        }

        public void Dispose()
        {
            // Copied before Reset clears them; the assert comes last so a failing test still
            // resets the host and deletes its folder.
            var errors = Host.Exceptions.ToList();
            Host.Reset();
            // A test that never saved has no folder; the missing folder throws
            // DirectoryNotFoundException, an IOException.
            try { Directory.Delete(Data, true); } catch (IOException) { }
            Xunit.Assert.Empty(errors.Select(e => e.ToString()));
        }

        // Starts the player (again) on the test's data folder, as a new run of the game.
        protected void Start()
        {
            // Reset first: it clears the scene list and unloads prefs, so the data path and scenes
            // are set after it.
            Host.Reset();
            // the game's static fields, as a new process has them
            GameController.Phase = null;
            GameController.PhaseResult = null;
            GameController.Mode = GameController.GameMode.CASUAL;
            TutorialController.LaunchedThisSession = false;
            MenuController.LoadCanvas = "StartMenu";
            AdController.GamesThisSession = AdController.GamesSinceAd = 0;
            LeaderboardPanel.ForceBoard = null;
            DragEnhancedInputModule.dragFocusOverride = null;
            // Private fields by name: a renamed field makes GetField return null and SetValue
            // throw.
            typeof(ChapterScrollControl).GetField("LastSelection", Private).SetValue(null, null);
            typeof(SaveData).GetField("save", Private).SetValue(null, null);
            typeof(SocialController).GetProperty("signedIn").SetValue(null, false);
            foreach (StatsHandler.StatAchievement a in (Array)typeof(StatsHandler).GetField("StatAchievements", Private).GetValue(null))
            {
                a.triggered = false;
                a.progress = 0;
            }
            Host.SetDataPath(Data);
            Scenes.Register();
        }

        protected static void Load(string scene)
        {
            Host.LoadScene(scene);
            Host.Frame();
        }

        protected static GameObject Find(string name) { return GameObject.Find(name) ?? throw new Xunit.Sdk.XunitException("no active " + name); }
        protected static T Find<T>(string name) { return Find(name).GetComponent<T>(); }

        protected static string Text(string name)
        {
            var go = Find(name);
            return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>().text;
        }

        protected static void Click(string name)
        {
            var button = Find<Button>(name);
            // onClick.Invoke ignores interactable, so this check stands in for a real press.
            Xunit.Assert.True(button.interactable, name + " is not interactable");
            Xunit.Assert.NotNull(EventSystem.current.GetComponent<BaseInputModule>());
            button.onClick.Invoke();
            Host.Frame();
        }

        protected static void Press(params string[] buttons)
        {
            foreach (var b in buttons) Host.SetButton(b, true);
            Host.Frame();
        }

        protected static void Release(params string[] buttons)
        {
            foreach (var b in buttons) Host.SetButton(b, false);
            Host.Frame();
        }

        protected static PaddleState Paddle => GameObject.FindWithTag("Paddle").GetComponent<PaddleState>();
        protected static GameController Game => GameController.GetInstance();

        // Runs frames until the scene named is loaded anew (a load takes a few frames and the transition).
        protected static void WaitForScene(string scene)
        {
            // BGMusic is passed over, so the object watched is one the load destroys.
            var old = Host.ActiveObjects().First(o => o.name != "BGMusic");
            // Up to 600 frames, 10 s at 60 frames per second.
            for (int i = 0; i < 600 && old; i++) Host.Frame();
            Xunit.Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Host.Frame();
        }

        // From the menu into a casual level of phase 1, as the player does: PLAY, the phase's level button.
        protected void EnterLevel(string scene)
        {
            FingerJetsPrefs.TutorialCompleted = true;
            Load("menu");
            Click("Play");
            // 0.2 s is 12 frames.
            Host.Run(0.2f);
            if (scene == "level_1_1") Click("Level1");
            else Find<MenuController>("MenuController").StartCasual(Scenes.Phases[0], scene);
            WaitForScene(scene);
        }

        // Lets the intro timeline end, so that play starts.
        protected static void SkipIntro()
        {
            // 3.2 s is 192 frames at 60 per second.
            Host.Run(3.2f);
            Xunit.Assert.Equal(GameState.PLAYING, Game.gameState);
        }

        // The paddle holds still on each landing pad for its 2 s.
        protected static void Land()
        {
            foreach (var pad in new[] { "pad", "pad2" })
            {
                Host.Touch(Paddle.gameObject, Find(pad));
                // 3 s, longer than the 2 s the pad needs.
                Host.Run(3f);
                Host.Leave(Paddle.gameObject, Find(pad));
            }
        }
    }
}
