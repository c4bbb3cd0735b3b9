/*
 * Switches between child canvases of the menu and starts scene loads. Awake records the first
 * active child as the current canvas. It then opens the canvas named by the static LoadCanvas and
 * clears that name, so it takes effect only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
	public static string LoadCanvas = "StartMenu";
    public GameObject MenuCanvas;
    GameObject ActiveCanvas;
    public GameObject FirstScreen;
    AsyncLoader loader;

	void Awake()
	{
		for( int i = 0; i < MenuCanvas.transform.childCount; i++ )
		{
			Transform child = MenuCanvas.transform.GetChild( i );
			if( child.gameObject.activeSelf )
			{
				ActiveCanvas = child.gameObject;
				break;
			}

		}

		Debug.Log( "Load canvas " + LoadCanvas );

		if( LoadCanvas != null )
		{
			// "WorldSelect" goes through LoadFirstScreen, which sends a player who has not
			// finished the tutorial into it once per session.
			if( LoadCanvas == "WorldSelect" )
			{
				LoadFirstScreen();
			}
			else
			{
				GameObject canvas = MenuCanvas.transform.Find( LoadCanvas )?.gameObject;
				Debug.Log( "Got Load canvas " + LoadCanvas + " go: " + canvas );
				if( canvas != null )
				{
					SwitchMenuCanvas( canvas );
				}
			}
			LoadCanvas = null;
		}
	}

	void Start()
	{
		loader = GetComponent<AsyncLoader>();
	}

	/// <summary>
	/// Hides the active menu canvas and shows the one argued into the function
	/// </summary>
	public void SwitchMenuCanvas( GameObject canvas )
	{
		// Relies on ActiveCanvas having been set in Awake, so one child of MenuCanvas must start
		// active.
		ActiveCanvas.SetActive( false );
		canvas.SetActive( true );
		ActiveCanvas = canvas;
	}

	/// <summary>
	/// Loads a level asynchronously
	/// </summary>
	public void LoadLevel( string level )
	{
		// loader is fetched in Start, so this must not be called before Start has run.
		loader.LoadLevelAsync( level );
	}

	public void LoadFirstScreen()
	{
		if( !FingerJetsPrefs.TutorialCompleted && !TutorialController.LaunchedThisSession )
		{
			TutorialController.LaunchedThisSession = true;
			LoadLevel( "tutorial" );
		}
		else
		{
			SwitchMenuCanvas( FirstScreen );
		}
	}

	public void StartChallenge( FJPhase phase )
	{
		GameController.SetChallengeMode( phase );
		LoadLevel( phase.Levels[0] );
	}

	public void StartCasual( FJPhase phase, string scene_name )
	{
		GameController.Mode = GameController.GameMode.CASUAL;
		GameController.Phase = phase;
		LoadLevel( scene_name );
	}
}
