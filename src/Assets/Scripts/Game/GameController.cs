/*
 * Drives one level through GameState: Awake sets INITIALIZING, OnTimelineStart moves to
 * SHOWING_LEVEL_TIMELINE and OnPlay moves to PLAYING. Completing every objective ends in RESULTS,
 * while running out of fuel or exploding ends in DEAD. The static Phase, PhaseResult and Mode
 * outlive scene loads and select challenge handling, where level times feed one phase result and
 * the last level shows the phase panel. SaveLevelAsync records results, achievements and
 * leaderboard scores over several frames. Scene changes go through one guarded async loader tied
 * to the camera transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public enum GameState { 
    INITIALIZING, SHOWING_LEVEL_TIMELINE, PLAYING, RESULTS, DEAD
}
public class GameController : MonoBehaviour {
    /// <summary>
    /// These are static so they survive scene loads, and SetChallengeMode sets them together.
    /// NextLevel treats a null Phase as casual play.
    /// </summary>
    public static FJPhase Phase;
    public static PhaseResult PhaseResult;
    public static GameMode Mode = GameMode.CASUAL;
    public GameObject PauseButton;
    /// <summary>
    /// Update copies gameState here every frame so it shows in the inspector; anything written here
    /// is overwritten.
    /// </summary>
    public GameState inspectorState;
    public ResultPanel resultPanel;
    public PhaseResultPanel phaseResultPanel;
    public GameObject deadPanel;

    public float startTime;

    /// <summary>
    /// Subscribers add handlers with +=; OnTimelineStart and OnPlay invoke them, and nothing runs
    /// while a delegate is empty.
    /// </summary>
    public delegate void EventListener();
    public EventListener PlayListeners;
    public EventListener TimelineListeners;

    public enum GameMode {
        CASUAL, CHALLENGE, TUTORIAL
    }
    public GameState gameState { get; private set; }
    public PaddleState paddle { get; private set; }
    public GameObject LevelCam { get; private set; }

    /// <summary>
    /// TotalObjectives counts OnEnableObjective calls and Objectives counts completions; when they
    /// become equal, OnObjectives is triggered.
    /// </summary>
    public int Objectives { get; private set; }
    public int TotalObjectives { get; private set; }
    public GameObject HUD;
    public bool tutorialMode;
    public bool HUDEnabled = true;

    /// <summary>
    /// isLoading blocks a second scene load once one has started. savedStats stops stats from being
    /// counted twice, since both SaveLevelAsync and OnDestroy call SaveLevelStats.
    /// </summary>
    bool isLoading = false;
    bool savedStats = false;

    public Slider loadingSlider;
    public TextMeshProUGUI loadingText;
    SimpleBlit battleTransitioner;
    public void Awake() {
        gameState = GameState.INITIALIZING;
        // This needs an object tagged Paddle with a PaddleState; otherwise it throws.
        paddle = GameObject.FindWithTag("Paddle").GetComponent<PaddleState>();
        // The HUD shows only in scenes whose name contains "level". Update reapplies HUDEnabled
        // every frame, so change the field rather than the HUD object.
        bool isLevel = SceneManager.GetActiveScene().name.IndexOf("level") != -1;
        HUDEnabled = isLevel;  
        HUD.SetActive(HUDEnabled);
    }

    public void Start() {
        LevelEvent.Trigger("start");
        startTime = Time.time;
        LevelCam = GameObject.FindWithTag("LevelCamera");
        // Time.timeScale is global and survives scene loads, so each level starts at normal speed.
        Time.timeScale = 1;

        battleTransitioner = GameObject.FindWithTag("MainCamera").GetComponent<SimpleBlit>();

        Debug.Log("Started game mode " + Mode);
    }

    /// <summary>
    /// Stats are saved on teardown only for runs that reached play; timeline-only visits and
    /// tutorial mode save nothing.
    /// </summary>
    void OnDestroy() {
        if (gameState == GameState.INITIALIZING) return;
        if (gameState == GameState.SHOWING_LEVEL_TIMELINE) return;
        if (tutorialMode) return;

        SaveLevelStats();
    }

    public void SaveLevelStats() {

        //if we're done before quitting, save stuff
        if (!savedStats) {
            StatsHandler statsHandler = StatsHandler.Instance;
            if (statsHandler != null) {
                // This is set only when a StatsHandler exists, so without one SaveData.Commit can
                // run again on later calls.
                savedStats = true;
                statsHandler.IncrementStat(FJStat.GAMES_PLAYED);
                statsHandler.IncrementStat(FJStat.FUEL_USED, (int)paddle.FUEL_BURNED);
                float time;
                // In challenge mode, the time comes from this level's entry in PhaseResult when
                // there is one, otherwise from the paddle's elapsed time.
                if (Mode == GameMode.CHALLENGE) {
                    int index = Phase.CurrentIndex();
                    var res = PhaseResult.Results[index];
                    if (res != null) {
                        time = res.time;
                    } else {
                        time = paddle.ELAPSED;
                    }
                } else {
                    time = paddle.ELAPSED;
                }
                statsHandler.IncrementStat(FJStat.PLAY_TIME, (int)time);
            }
            SaveData.Commit();
        }
    }

	public void OnTimelineStart() {
        gameState = GameState.SHOWING_LEVEL_TIMELINE;  
        TimelineListeners?.Invoke();
    }

    public void OnPlay() {
        // A disabled or inactive controller ignores the call, leaving the state, startTime and
        // listeners untouched.
        if (!isActiveAndEnabled) return;
        gameState = GameState.PLAYING; //paddle can move around now
        startTime = Time.time;
        PlayListeners?.Invoke();
    }

    public void OnEnableObjective() {
        TotalObjectives++;
    }

    public void OnCompleteObjective() {
        Objectives++;
        // The check comes after the increment, so with 3 enabled objectives the third completion
        // sends OnObjectives to every component on this object, this one included.
        if (Objectives == TotalObjectives) {
            SendMessage("OnObjectives");
        }
        if (!tutorialMode) {
            StatsHandler.Instance.IncrementStat(FJStat.TIMES_LANDED);
        }
    }

    public void OnObjectives() {
        if (tutorialMode) { //don't save tutorial
            return;
        }

        gameState = GameState.RESULTS; //no more moving
        paddle.ENABLED = false; //might still be moving around (like an idiot)

        //--Record Time
		string level = SceneManager.GetActiveScene().name;
        LevelResult levelResult = new LevelResult(level, paddle.ELAPSED, paddle.COINS, paddle.FUEL);
        paddle.ENABLED = false;
        HideTutorial();
        // Phase is a UnityEngine.Object, so this test also fails for a destroyed asset reference.
        if (Phase) {
            AchievementHandler.Achievement? clearedAch = Phase.CurrentLevelAch();
            if (clearedAch != null) {
                AchievementHandler.Instance.ReportAchievement((AchievementHandler.Achievement)clearedAch);
            }
        }
        StartCoroutine(SaveLevelAsync(levelResult));
        PauseButton.SetActive(false);
        LevelCam.SetActive(true);
    }

    /// <summary>
    /// Spreads saving and result display across frames with short waits. Challenge mode adds this
    /// level to the static PhaseResult and saves the phase only on its last level, which then shows
    /// the phase panel and reports to the leaderboard; earlier levels go straight to NextLevel.
    /// Casual mode saves the level and shows the level panel.
    /// </summary>
    IEnumerator SaveLevelAsync(LevelResult result) {
        yield return null;
        // The previous best is read before the new result is saved so that the panels and the
        // is_record flag can compare against it.
        LevelResult old_result = SaveData.Save.GetLevelResult(result.trophy, result.scene_name);
        PhaseResult old_phase_result = null;
        //record the ellapsed time of the run
        yield return new WaitForSeconds(0.2f);
        bool updated = false;
        if (Mode == GameMode.CHALLENGE) {
            PhaseResult.AddLevelResult(GameController.Phase.CurrentIndex(), result, old_result);
            old_phase_result = SaveData.Save.GetPhaseResult(PhaseResult.trophy, GameController.Phase.PhaseNumber);
            Debug.Log("Found old phase result " + old_phase_result);
                paddle.ResetElapsed();               
                updated = SaveData.Save.AddLevelResult(result);
                // Short-circuit && means AddPhaseResult is called only on the phase's last level.
                if (GameController.Phase.IsLast() && SaveData.Save.AddPhaseResult(PhaseResult)) {
                    updated = true;
                }
        } else {
            if (SaveData.Save.AddLevelResult(result)) {
                updated = true;
            }
        }

        if (result.trophy == LevelResultTrophy.GOLD) {
            // The stat is set to the saved gold count instead of being incremented.
            StatsHandler.Instance.OverrideStat(FJStat.GOLD_LEVEL_RESULTS, SaveData.Save.GoldLevelResults.Count);
        }

        yield return new WaitForSeconds(0.2f);
        if (Mode == GameMode.CHALLENGE) {
            if (GameController.Phase.IsLast()) {
                phaseResultPanel.result = PhaseResult;
                phaseResultPanel.old_result = old_phase_result;
                Debug.Log("Set old phase result " + old_phase_result);
                if (SocialController.signedIn) {
                    // For example, phase "2" with a GOLD trophy gives "phase_2_gold".
                    var leaderboardName = string.Format("phase_{0}_{1}", GameController.Phase.PhaseNumber, PhaseResult.trophy.ToString()).ToLower();
                    var board = LeaderboardHandler.GetBoardFromName(leaderboardName);

                    // The rank stays LOADING unless the board exists, the report succeeds and the
                    // score callback calls SetUserScore.
                    phaseResultPanel.rank = (int) PhaseResultPanel.Rank.LOADING;
                    if(board != null) {
                        LeaderboardHandler.Instance.ReportScore((LeaderboardHandler.Leaderboard)board, PhaseResult.time, (v) => {
                            if(v) {
                                LeaderboardHandler.Instance.GetUserScore((LeaderboardHandler.Leaderboard)board, (user_score) => {
                                    phaseResultPanel.SetUserScore(user_score);
                                });
                            }
                        });
                    }
                } else {
                    phaseResultPanel.rank = (int) PhaseResultPanel.Rank.NONE;
                }
                phaseResultPanel.UpdateResult();

                yield return null;

                string phase_name = "phase-" + Phase.PhaseNumber; 
                LevelEvent.Trigger(phase_name, "complete", new Dictionary<string, object>() { 
                    { "phase_fuel", PhaseResult.fuel },
                    { "phase_time", PhaseResult.time },
                    { "phase_trophy", PhaseResult.trophy.ToString() },
                    { "is_record", (old_phase_result == null || PhaseResult > old_phase_result)}, 
                });

                yield return null;

                AchievementHandler.Achievement? phaseAch = Phase.PhaseAch();
                if (phaseAch != null) {
                    AchievementHandler.Instance.ReportAchievement((AchievementHandler.Achievement)phaseAch);
                }
                if (PhaseResult.trophy == LevelResultTrophy.GOLD) {
                    // The thresholds are cumulative: with 2 saved gold phases, both
                    // GOLD_CHALLENGE_1 and GOLD_CHALLENGE_2 are reported on every gold finish.
                    if (SaveData.Save.GoldPhaseResults.Count >= 1) {
                        AchievementHandler.Instance.ReportAchievement(AchievementHandler.Achievement.GOLD_CHALLENGE_1);
                    }
                    if (SaveData.Save.GoldPhaseResults.Count >= 2) {
                        AchievementHandler.Instance.ReportAchievement(AchievementHandler.Achievement.GOLD_CHALLENGE_2);
                    }
                    if (SaveData.Save.GoldPhaseResults.Count >= 3) {
                        AchievementHandler.Instance.ReportAchievement(AchievementHandler.Achievement.GOLD_CHALLENGE_3);
                    }
                }

                yield return null;
                phaseResultPanel.gameObject.SetActive(true);
            } else {
                NextLevel();
            }
        } else {
            resultPanel.result = result;
            resultPanel.old_result = old_result;
            resultPanel.UpdateResult();

            yield return null;

            LevelEvent.Trigger("complete", new Dictionary<string, object>() { 
                { "is_record", (old_result == null || result > old_result)}, 
            });
            yield return null;

            resultPanel.gameObject.SetActive(true);
        }


        // This runs after the panels appear; savedStats keeps the later OnDestroy call from
        // counting again.
        SaveLevelStats();
    }
        
    void HideTutorial() {
        GameObject tc = GameObject.FindGameObjectWithTag("TutorialCanvas");
        if (tc == null) return;
        tc.SetActive(false);
    }

    public void NextLevel() {

        // Casual play advances by build index and wraps after the last scene; for example, index 4
        // of 5 scenes goes to 0.
        if (Phase == null) { //casual
            int currentIndex = SceneManager.GetActiveScene().buildIndex;
            int nextIndex = (currentIndex + 1) % SceneManager.sceneCountInBuildSettings;
            LoadLevelAsync(nextIndex);
        } else {
            // challenge
            int currentIndex = Phase.CurrentIndex();

            // Finishing the phase's last scene returns to the menu.
            if (currentIndex == Phase.Levels.Count - 1) {
                LoadMenu();
            } else {
                int nextIndex = currentIndex + 1;
                string nextScene = Phase.Levels[nextIndex];
                LoadLevelAsync(nextScene);
            }
        }
    }

	/// <summary>
	/// A fresh PhaseResult replaces the times gathered so far before the first level reloads.
	/// </summary>
	public void RestartPhase() {
		SetChallengeMode(Phase);
		LoadLevelAsync(Phase.Levels[0]);
	}

	public static void SetChallengeMode(FJPhase phase) {
		Phase = phase;
		PhaseResult = new PhaseResult(phase);
		Mode = GameMode.CHALLENGE;
	}

	public void ResetLevel() {
		if (Mode == GameMode.CHALLENGE) {
			// A challenge restart keeps the time already spent by adding ResetElapsed's returned
			// value to this level's phase entry.
			float ellapsed = paddle.ResetElapsed();
			PhaseResult.AddBonusTime(Phase.CurrentIndex(), ellapsed);
		}
        LevelEvent.Trigger("restart");
		LoadLevelAsync(SceneManager.GetActiveScene().buildIndex);
    }

    void LoadLevelAsync(int index) {
        // Only the first load request takes effect; isLoading is not cleared, so later requests on
        // this controller are ignored.
        if (isLoading) return; isLoading = true;
        paddle.ENABLED = false;
        AsyncOperation op = SceneManager.LoadSceneAsync(index);
        StartCoroutine(loader(op));
    }
    void LoadLevelAsync(string name) {
        if (isLoading) return; isLoading = true;
        paddle.ENABLED = false;
        // Unlike the build-index overload, this one also disables the current EventSystem, which
        // blocks UI input during the load.
        EventSystem.current.gameObject.SetActive(false);
        AsyncOperation op = SceneManager.LoadSceneAsync(name);
        StartCoroutine(loader(op));
    }

    /// <summary>
    /// Holds the loaded scene back until the camera transition finishes. With allowSceneActivation
    /// false, Unity stops progress at 0.9, which is why the loop waits for that value. If the
    /// transition has already ended, the scene activates after one frame at 100%; otherwise
    /// OnTransitionComplete activates it while the slider follows the transition.
    /// </summary>
    IEnumerator loader(AsyncOperation op) {
        op.allowSceneActivation = false;
        loadingSlider.gameObject.SetActive(true);

        battleTransitioner.Transition(1f); //start battle transition

        while (op.progress < .9f) {
            loadingSlider.value = op.progress;
            loadingSlider.value = Mathf.Max(op.progress, battleTransitioner.Progress);
            loadingText.text = string.Format("LOADING {0:P2}", loadingSlider.value);
            yield return null;
        }

        if (battleTransitioner.state != SimpleBlit.States.RUNNING) {
            loadingSlider.value = 1;
            loadingText.text = "LOADING 100%";
            yield return null;
            op.allowSceneActivation = true;
        } else {
            battleTransitioner.OnTransitionComplete += () => op.allowSceneActivation = true;
            while (battleTransitioner.state == SimpleBlit.States.RUNNING) {
                loadingSlider.value = battleTransitioner.Progress;
                loadingText.text = string.Format("LOADING {0:P2}", loadingSlider.value);
                yield return null;
            }
        }
    }

    public void LoadMenu() {
        LevelEvent.Trigger("transition_menu");
		LoadLevelAsync("menu");
    }

    //called if out of fuel
    public void ReallyHasNoFuel() {
        // This acts only during PLAYING, so it cannot override a win or an earlier explosion.
        if (gameState == GameState.PLAYING) {
            PauseButton.SetActive(false);
            HideTutorial();
            if (deadPanel != null)
                deadPanel.SetActive(true);
            gameState = GameState.DEAD; //no more moving
        }
    }


    public void OnExplode() {
        // A win takes precedence. An explosion in any other state, including DEAD from running out
        // of fuel, sets DEAD again and schedules the panel.
        if (gameState == GameState.RESULTS) return; //already won, just stop

        gameState = GameState.DEAD; //no more moving
        PauseButton.SetActive(false);
        StartCoroutine(DelayDeathPanel());
        HideTutorial();
    }

    IEnumerator DelayDeathPanel() {
        yield return new WaitForSeconds(1);
        if (deadPanel != null)
            deadPanel.SetActive(true);
    }

    void Update() {
        // startTime follows the clock until the state leaves INITIALIZING, and OnPlay sets it
        // again when play begins.
        if (gameState == GameState.INITIALIZING) {
            startTime = Time.time;
        }
        inspectorState = gameState;
        HUD.SetActive(HUDEnabled);
    }

	public static GameController GetInstance() {
		// This throws when no object is tagged GameController or that object lacks this component.
		return GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}
}
