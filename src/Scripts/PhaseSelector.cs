using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class PhaseSelector : MonoBehaviour
{
  public FJPhase phase;
  public TextMeshProUGUI optionText;
  public LevelSelector levelSelector;
  public LevelGrid grid;
  public MenuLevelButton challengeButton;

  public PanelButtonSelector buttonSelector;

  private MenuController mc;

  private bool selectedButton = false;

  // Use this for initialization
  public void Start()
  {
    // Needs a scene object named "MenuController".
    mc = GameObject.Find("MenuController").GetComponent<MenuController>();
    // Applies the phase at runtime the same way as in the editor.
    OnValidate();
  }

  public void PlayChallenge()
  {
    // A locked challenge button does nothing.
    if (challengeButton.unlocked)
    {
      mc.StartChallenge(phase);
    }
  }

  public void OnValidate()
  {
    if (phase)
    {
      this.transform.name = phase.Name;
      optionText.text = phase.Option;

      // An empty lock_scene, with the phase number as the scene, drives the button's Refresh.
      challengeButton.lock_scene = string.Empty;
      challengeButton.scene_name = phase.PhaseNumber;
      challengeButton.Refresh();

      grid.SetPhase(phase);
    }
  }

  public void ShowCasual()
  {
    levelSelector.SetPhase(phase);
    mc.SwitchMenuCanvas(levelSelector.gameObject);
  }

  void Update()
  {
    // Tries again each frame until a child button exists. After that the choice is fixed.
    if (!selectedButton)
    {
      SelectButton();
    }
  }

  private void SelectButton()
  {
    // Find first locked button, or the last button if none is locked.
    MenuLevelButton[] buttons = GetComponentsInChildren<MenuLevelButton>();
    MenuLevelButton selectedButton = null;
    foreach (MenuLevelButton button in buttons)
    {
      // selectedButton is always the current examined button.
      selectedButton = button;
      if (!button.unlocked)
        break; // Break on first locked button.
    }

    // If there were no buttons at all, nothing is selected.
    if (selectedButton != null)
    {
      buttonSelector.firstSelected = selectedButton.GetComponent<Button>();
      this.selectedButton = true;
    }
  }
}
