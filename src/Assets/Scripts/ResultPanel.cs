/*
 * Shows one level's result against an earlier best: time, fuel, a row of coin images and a trophy
 * colour. Each value gets the record colour when it beats the old one, and the record banner
 * appears for a first result or an overall better one. In the editor, OnValidate reruns
 * UpdateResult once timeValue is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#pragma warning disable 0649

public class ResultPanel : MonoBehaviour
{
  [Header("Results")]
  public LevelResult result;
  public LevelResult old_result;

  [Header("Misc")]
  public TextMeshProUGUI resultText;
  public TextMeshProUGUI recordText;
  public Color disabledCoinColor;

  [Header("Values")]
  public TextMeshProUGUI timeValue;
  public TextMeshProUGUI fuelValue;

  [Header("Dots")]
  public Graphic coinDots;
  public Graphic timeDots;
  public Graphic fuelDots;

  [Header("Trophy")]
  public Graphic trophy;

  [Header("Old Result")]
  public GameObject oldResult;
  public TextMeshProUGUI oldTime;
  public TextMeshProUGUI oldFuel;
  public TextMeshProUGUI oldCoins;
  public Graphic oldTrophy;

  public List<Image> coins;

  void Start()
  {

  }

  public void OnValidate()
  {
    // Only timeValue is checked; every other reference must also be set before UpdateResult runs.
    if (timeValue == null)
      return;

    UpdateResult();
  }

  public void UpdateResult()
  {
    timeValue.text = FJUtils.FormatTime(result.time);

    for (int i = 0; i < coins.Count; i++)
    {
      // Coins light from the end: with 5 images and 3 coins, indices 0 and 1 get the disabled
      // colour and 2 to 4 turn white.
      if (i < coins.Count - result.coins)
      {
        coins[i].color = disabledCoinColor;
      }
      else
      {
        coins[i].color = Color.white;
      }
    }

    fuelValue.text = string.Format("{0:F2}", result.fuel);

    bool hasOldResult = old_result != null && old_result.scene_name != string.Empty;

    recordText.gameObject.SetActive(
      !hasOldResult || result > old_result);

    recordText.text = string.Format("* NEW {0} RECORD *", result.trophy.ToString());

    Color coinRecordColor = Color.white;
    Color secondsRecordColor = Color.white;
    Color fuelRecordColor = Color.white;

    // Record Color is just the text color as I want that set 
    // directly in the editor, where most of my colors will be white.
    if (recordText.gameObject.activeSelf && hasOldResult)
    {
      if (result.coins > old_result.coins)
      {
        coinRecordColor = recordText.color;
      }
      // Whole-second comparison, so 60.9 against 61.2 counts as faster.
      if (Mathf.FloorToInt(result.time) < Mathf.FloorToInt(old_result.time))
      {
        secondsRecordColor = recordText.color;
      }
      if (result.fuel > old_result.fuel)
      {
        fuelRecordColor = recordText.color;
      }
    }

    coinDots.color = coinRecordColor;
    // The chained assignment gives the dots and the value text the same colour.
    timeDots.color = timeValue.color = secondsRecordColor;
    fuelDots.color = fuelValue.color = fuelRecordColor;

    if (!hasOldResult)
    {
      oldResult.SetActive(false);
      recordText.rectTransform.position = oldResult.GetComponent<RectTransform>().position;
    }
    else
    {
      oldResult.SetActive(true);
      // With an old result shown, the record text returns to its anchor origin.
      recordText.rectTransform.anchoredPosition = Vector2.zero;
      oldFuel.text = string.Format("{0:F2}", old_result.fuel);
      // The old coin count is shown clamped to the range 0 to 5.
      oldCoins.text = string.Format("{0}", Mathf.Clamp(old_result.coins, 0, 5));
      oldTime.text = FJUtils.FormatTime(old_result.time);
      oldTrophy.color = old_result.trophy.Color();
    }

    trophy.color = result.trophy.Color();

    resultText.color = trophy.color * 1.5f;
  }
} // ResultPanel
