/*
 * Fills a phase summary screen from a PhaseResult, compares it with old_result to highlight new
 * records, and shows a leaderboard rank once one arrives. UpdateResult does all text, colour and
 * per-level grid work in one pass; it runs when called from outside, or in the editor through
 * OnValidate when Debug is set. SetUserScore stores a score that Update polls each frame until its
 * rank is known, then renders that rank once through SetLeaderRank. ShowLeaderboard builds a board
 * name from the phase number and trophy and hands it to the menu, or starts sign-in first.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

#pragma warning disable 0649

public class PhaseResultPanel : MonoBehaviour
{
  [Header("Results")]
  public PhaseResult result;
  public PhaseResult old_result;

  [Header("Misc")]
  public TextMeshProUGUI coinText;
  public TextMeshProUGUI resultText;
  public TextMeshProUGUI phaseText;
  public TextMeshProUGUI recordText;
  public RectTransform recordWithOld;

  [Header("Values")]
  public TextMeshProUGUI coinValue;
  public TextMeshProUGUI timeValue;
  public TextMeshProUGUI fuelValue;

  [Header("Grid")]
  public TextMeshProUGUI[] gridLevelText;
  public TextMeshProUGUI[] gridTimeText;
  public Image[] gridCoinImg;
  public TextMeshProUGUI[] gridCoinText;
  public TextMeshProUGUI[] gridBonusText;
  public Graphic[] gridTrophy;

  [Header("Trophy")]
  public Graphic trophy;

  [Header("Old Result")]
  public GameObject oldResult;
  public TextMeshProUGUI oldTime;
  public TextMeshProUGUI oldFuel;
  public TextMeshProUGUI oldCoins;
  public Graphic oldTrophy;
  public List<Image> coins;
  public bool Debug = false;

  public TextMeshProUGUI rankText;
  /// <summary>
  /// Latches true once a rank has been applied, so Update stops copying later changes from the same
  /// score.
  /// </summary>
  private bool hasRank = false;
  /// <summary>
  /// Uses the Rank values: -2 shows a loading glyph, 0 shows nothing extra, and 1 or more shows a
  /// place; UpdateResult renders whatever value is stored here.
  /// </summary>
  public int rank = (int) Rank.NONE;
  private LeaderboardHandler.Score_t score;

  public enum Rank
  {
    LOADING = -2,
    NONE = 0,
    /// <summary>
    /// Implicitly 1, the lowest value treated as a real leaderboard place.
    /// </summary>
    FIRST_VALID
  }

  void Start()
  {

  }

  public string FormatTime(float time)
  {
    return FJUtils.FormatTime(time);
  }

  public void OnValidate()
  {
    if (Debug)
    {
      UpdateResult();
    }
  }

  public void SetUserScore(LeaderboardHandler.Score_t score)
  {
    this.score = score;
  }

  void Update()
  {
    // A score rank of -1 is treated as not yet known, so polling continues every frame until it
    // changes.
    if (!hasRank && score != null && score.rank != -1)
    {
      hasRank = true;
      rank = score.rank;
      SetLeaderRank(score.rank);
    }
  }

  /// <summary>
  /// The label is always a fixed glyph, optionally followed by a half-size second line; for example
  /// rank 3 gives the glyph, a newline and "&lt;size=50%&gt;#3&lt;/size&gt;", while 0 or -1 gives
  /// the glyph alone.
  /// </summary>
  private void SetLeaderRank(int rank)
  {
    string otherText;
    if (rank == (int) Rank.LOADING)
    {
      otherText = "\uF254";
    }
    else if (rank >= (int) Rank.FIRST_VALID)
    {
      otherText = string.Format("#{0}", rank);
    }
    else
    {
      otherText = string.Empty;
    }

    string otherText_sized;
    // The empty case adds nothing, so no newline is left hanging under the glyph.
    if (otherText != string.Empty)
    {
      otherText_sized = string.Format("\n<size=50%>{0}</size>", otherText);
    }
    else
    {
      otherText_sized = string.Empty;
    }

    rankText.text = string.Format("{0}{1}", "\uF080", otherText_sized);
  }

  public void ShowLeaderboard()
  {
    if (!SocialController.signedIn)
    {
      // When not signed in, only sign-in is started and no board opens on this press.
      SocialController.SignIn();
    }
    else
    {
      // The whole name is lowercased, so the trophy's enum name contributes in lowercase after the
      // phase number.
      string name = string.Format("phase_{0}_{1}", GameController.Phase.PhaseNumber, result.trophy.ToString()).ToLower();
      LeaderboardHandler.Leaderboard? board = LeaderboardHandler.GetBoardFromName(name);
      if (board != null)
      {
        // ForceBoard and LoadCanvas are static values read by the menu, so they are set before
        // LoadMenu is called.
        LeaderboardPanel.ForceBoard = board;
        MenuController.LoadCanvas = "LeaderboardPanel";
        GameController.GetInstance().LoadMenu();
      }
      else
      {
        return;
      }
    }
  }

  public void UpdateResult()
  {
    // With no result the panel keeps whatever it showed before.
    if (result == null) return;

    SetLeaderRank(rank);

    phaseText.text = string.Format("Phase {0}", result.Phase_name);

    coinValue.text = string.Format("{0}", result.coins);
    timeValue.text = FormatTime(result.time);
    fuelValue.text = string.Format("{0:F2}", result.fuel);

    // An old result with an empty scene_name counts the same as having none.
    bool hasOldResult = old_result != null && old_result.scene_name != string.Empty;

    // The banner shows for a first result or when PhaseResult's > operator ranks the new result
    // above the old one.
    recordText.gameObject.SetActive(
      !hasOldResult || result > old_result);

    recordText.text = string.Format("* NEW {0} RECORD *", result.trophy.ToString());

    Color coinRecordColor = Color.white;
    Color secondsRecordColor = Color.white;
    Color fuelRecordColor = Color.white;

    // Record Color is just the text color as I want that set 
    // directly in the editor, where most of my colors will be white.
    if (recordText.isActiveAndEnabled && hasOldResult)
    {
      if (result.coins > old_result.coins)
      {
        coinRecordColor = recordText.color;
      }
      // Times are compared in whole seconds: 60.9 against 61.2 is a record, but 61.9 against 61.2
      // is not.
      if (Mathf.FloorToInt(result.time) < Mathf.FloorToInt(old_result.time))
      {
        secondsRecordColor = recordText.color;
      }
      if (result.fuel > old_result.fuel)
      {
        fuelRecordColor = recordText.color;
      }
    }

    coinValue.color = coinRecordColor;
    timeValue.color = secondsRecordColor;
    fuelValue.color = fuelRecordColor;

    // Without an old result, the record text moves to where the old-result block sits, filling its
    // place.
    if (!hasOldResult)
    {
      oldResult.SetActive(false);
      recordText.rectTransform.position = oldResult.GetComponent<RectTransform>().position;
    }
    else
    {
      oldResult.SetActive(true);
      recordText.rectTransform.anchoredPosition = recordWithOld.anchoredPosition;
      recordText.rectTransform.localPosition = recordWithOld.localPosition;
      oldFuel.text = string.Format("{0:F2}", old_result.fuel);
      // The old coin count is shown clamped to the range 0 to 5.
      oldCoins.text = string.Format("{0}", Mathf.Clamp(old_result.coins, 0, 5));
      oldTime.text = FormatTime(old_result.time);
      oldTrophy.color = old_result.trophy.Color();
    }

    trophy.color = result.trophy.Color();

    // Multiplying by 1.5 scales all four channels, alpha included.
    resultText.color = trophy.color * 1.5f;

    // Time Grid
    int[] gridOrder = new int[gridLevelText.Length];
    // Cells form two columns split at arrayCenter, and the left column takes the extra level when
    // the count is odd; for 5 levels and 8 cells, gridOrder becomes [0,1,2,-1,3,4,-1,-1].
    int levelsPerColumn = result.ResultCount / 2;
    int remainingLevels = result.ResultCount % 2;
    int arrayCenter = gridLevelText.Length / 2;
    for (int i = 0; i < gridOrder.Length; i++)
    {
      if (i < levelsPerColumn + remainingLevels)
      {
        gridOrder[i] = i;
      }
      else if (i < arrayCenter)
      {
        gridOrder[i] = -1;
      }
      else if (i < arrayCenter + levelsPerColumn)
      {
        gridOrder[i] = levelsPerColumn + remainingLevels + i - arrayCenter;
      }
      else
      {
        gridOrder[i] = -1;
      }
    }

    // Every bonus parent starts hidden and is re-shown only for cells with a nonzero bonus.
    for (int i = 0; i < gridLevelText.Length; i++)
    {
      gridBonusText[i].transform.parent.gameObject.SetActive(false);
    }

    for (int i = 0; i < gridLevelText.Length; i++)
    {
      int index = gridOrder[i];
      bool valid = index != -1;

      gridLevelText[i].gameObject.SetActive(valid);
      gridTimeText[i].gameObject.SetActive(valid);
      gridTrophy[i].gameObject.SetActive(valid);
      gridCoinImg[i].gameObject.SetActive(valid);
      gridCoinText[i].gameObject.SetActive(valid);
      gridBonusText[i].gameObject.SetActive(valid);

      if (!valid)
      {
        continue;
      }

      // Results, oldResults and bonusTime are indexed by level, so each needs at least ResultCount
      // entries.
      LevelResult level_result = result.Results[index];
      LevelResult old_level_result = result.oldResults[index];

      // Without a current phase, the level label keeps its previous text.
      if (GameController.Phase)
      {
        // For example, phase 2 and index 0 give "2-1".
        gridLevelText[i].text = string.Format("{0}-{1}", GameController.Phase.PhaseNumber, index + 1);
      }
      gridTimeText[i].text = FormatTime(level_result.time);
      gridTrophy[i].color = level_result.trophy.Color();
      gridCoinText[i].text = string.Format("{0}", level_result.coins);

      // The check is for exactly zero; any other value is shown with a leading "+".
      if (result.bonusTime[index] == 0.0f)
      {
        gridBonusText[i].text = string.Empty;
      }
      else
      {
        gridBonusText[i].text = "+" + FormatTime(result.bonusTime[index]);
        gridBonusText[i].transform.parent.gameObject.SetActive(true);
      }

      Color gridLevelRecordColor = Color.white;
      Color gridSecondsRecordColor = Color.white;
      Color gridCoinRecordColor = Color.white;

      // A level with no valid old result is coloured as a record level.
      bool valid_old_result = old_level_result != null && old_level_result.scene_name != string.Empty;
      if (valid_old_result == true)
      {
        if (level_result > old_level_result)
        {
          gridLevelRecordColor = recordText.color;
        }

        // Per-level times are compared exactly, unlike the whole-second check on the phase total.
        if (level_result.time < old_level_result.time)
        {
          gridSecondsRecordColor = recordText.color;
        }

        if (level_result.coins > old_level_result.coins)
        {
          gridCoinRecordColor = recordText.color;
        }
      }
      else
      {
        gridLevelRecordColor = recordText.color;
      }

      gridTimeText[i].color = gridSecondsRecordColor;
      gridLevelText[i].color = gridLevelRecordColor;
      gridCoinText[i].color = gridCoinRecordColor;

    }
  }
} // PhaseResultPanel
