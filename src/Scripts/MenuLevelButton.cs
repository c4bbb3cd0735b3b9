/*
 * Drives one level or phase button in the menu. Refresh reads the saved results for its own scene
 * and for the scene that locks it, and from them decides whether the button is unlocked. It then
 * shows a star with the best time, a prompt to try the level, or a lock. GoToLevel starts a
 * challenge or casual run through the scene's MenuController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuLevelButton : MonoBehaviour
{
	public const string BADGE_STAR = "\uF005";//UNICODE STAR
	public const string BADGE_UNLOCKED = "?";
	public const string BADGE_LOCKED = "\uF023";//UNICODE Padlock
	public string scene_name = null;
	public string lock_scene = null;
	public int phase_number = 0;

	public bool isChallenge;
	public FJPhase phase;
	public UnityEngine.UI.Text elapsedText;
	public TMPro.TextMeshProUGUI elapsedTextTMPro;
	public Graphic trophyIcon;
	public TMPro.TextMeshProUGUI badgeText;
	public bool fullText;

	LevelResult result;
	LevelResult lock_result;

	public bool unlocked { get; private set; }

	void Start()
	{
		Refresh();
	}

	void OnValidate()
	{
		Refresh();
	}

	/// <summary>
	/// Builds one colored time line for each trophy tier that has a saved result, from bronze to
	/// gold, using fetcher as the save-data lookup by trophy and key. Tiers without a result are
	/// skipped, so if no tier has a result the string is empty.
	/// </summary>
	private string GetFullText(string key, System.Func<LevelResultTrophy, string, LevelResult> fetcher)
	{
		var results = new List<LevelResult>();

		var bronze = fetcher(LevelResultTrophy.BRONZE, key);
		var silver = fetcher(LevelResultTrophy.SILVER, key);
		var gold = fetcher(LevelResultTrophy.GOLD, key);

		if( bronze != null ) results.Add(bronze);
		if( silver != null ) results.Add(silver);
		if( gold != null ) results.Add(gold);
		
		var coloredTimes = System.Linq.Enumerable.Select(results, result =>
		{
			return $"<color={result.trophy.ColorHEX()}>{FJUtils.FormatTime(result.time)}</color>";
		});

		return string.Join("\n", coloredTimes);
	}

	public void Refresh()
	{
		// Without a badge text the button is left unchanged; the last line of this method also
		// needs it.
		if( badgeText == null ) return;

		if( lock_scene != null ) lock_result = SaveData.Save.GetLevelResult( lock_scene );

		if( isChallenge ) result = SaveData.Save.GetPhaseResult( scene_name );
		else result = SaveData.Save.GetLevelResult( scene_name );

		//Always unlock the first level
		unlocked = lock_scene == string.Empty || lock_result != null;

		if( unlocked )
		{
			// The button is only ever made interactable here, never disabled, so a locked button
			// keeps whatever state the prefab gave it.
			GetComponent<Button>().interactable = true;
		}

		if( result != null )
		{
			if(trophyIcon) trophyIcon.color = result.trophy.Color();
			if(badgeText) badgeText.text = BADGE_STAR;
			if( elapsedText ) elapsedText.text = FJUtils.FormatTime(result.time);

			if( elapsedTextTMPro ) {

				// fullText lists the time of every saved tier instead of only the stored result's
				// time.
				if(fullText) {
					if( isChallenge )
						elapsedTextTMPro.text = GetFullText( scene_name, SaveData.Save.GetPhaseResult );
					else
						elapsedTextTMPro.text = GetFullText( scene_name, SaveData.Save.GetLevelResult );
				}
				else
					elapsedTextTMPro.text = FJUtils.FormatTime(result.time);
			}
		}
		else if( unlocked )
		{
			if(badgeText) badgeText.text = BADGE_UNLOCKED;
			if(trophyIcon) trophyIcon.color = new Color(1, 1, 1);
			if( elapsedText ) elapsedText.text = "TRY IT";
			if( elapsedTextTMPro ) elapsedTextTMPro.text = "TRY IT";
		}
		else
		{
			if(badgeText) badgeText.text = BADGE_LOCKED;
			if(trophyIcon) trophyIcon.color = new Color(1, 1, 1);
			if( elapsedText ) elapsedText.text = "LOCKED";
			if( elapsedTextTMPro ) elapsedTextTMPro.text = "LOCKED";
		}
		badgeText.rectTransform.anchoredPosition = new Vector2( 0, 5 );
	}

	public void GoToLevel()
	{
		// Clicks on a locked button are ignored.
		if( !unlocked ) return;

		MenuController menuController = GameObject.Find( "MenuController" ).GetComponent<MenuController>();

		if( isChallenge )
		{
			menuController.StartChallenge( phase );
		}
		else
		{
			menuController.StartCasual( phase, scene_name );
		}
	}
}
