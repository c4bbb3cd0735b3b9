/*
 * Fills a grid of existing child buttons from a phase. The first children take the phase's levels
 * in order, and any extra children are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGrid : MonoBehaviour
{
	public FJPhase phase;
	public List<string> Levels;
	public GameObject Prefab;

	public void SetPhase( FJPhase phase )
	{
		string prev_scene = string.Empty;

		for( int i = 0; i < transform.childCount; i++ )
		{
			GameObject child = transform.GetChild( i ).gameObject;
			if( i >= phase.Levels.Count )
			{
				child.SetActive( false );
			}
			else
			{
				child.SetActive( true );

				MenuLevelButton menuLevelButton = child.GetComponent<MenuLevelButton>();
				menuLevelButton.phase = phase;
				// Each button is locked behind the level before it. The first button gets an empty
				// string, which MenuLevelButton treats as always unlocked.
				menuLevelButton.lock_scene = prev_scene;
				prev_scene = menuLevelButton.scene_name = phase.Levels[i];

				TMPro.TextMeshProUGUI text = child.GetComponentInChildren<TMPro.TextMeshProUGUI>();
				var level = phase.Levels[i];
				text.text = phase.LevelName(level);

				menuLevelButton.Refresh();
			}
		}
	}
}
