using UnityEngine;
using UnityEngine.Serialization;

public class SteamBehaviorController : MonoBehaviour {
	static float origTimeScale = 1f;
}
