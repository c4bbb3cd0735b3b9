using UnityEngine;

public class FreePlayController : MonoBehaviour {
	private void Start ()
	{
		var gc = GameController.GetInstance();
		gc.HUDEnabled = false;
	}
}
