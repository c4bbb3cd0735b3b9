/*
 * Hides its game object at start unless the current game mode matches Mode, which defaults to
 * CHALLENGE.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeButton : MonoBehaviour {

    public GameController.GameMode Mode = GameController.GameMode.CHALLENGE;
	// Use this for initialization
	void Start () {
	    if(GameController.Mode != Mode) 
        { 
            gameObject.SetActive(false);
        }
	}
}
