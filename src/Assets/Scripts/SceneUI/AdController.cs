/*
 * Decides, each time its object starts, whether to show an interstitial ad. Games are counted in
 * static fields that persist across scene loads. The ad chance comes from the remote setting
 * AdvertisementChance and is refreshed whenever remote settings update.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdController : MonoBehaviour
{
    static public int GamesThisSession = 0;
    static public int GamesSinceAd;

    public float RandomChance = 1.0f;
    public int MinimumGamesBetween = 2;

	// Use this for initialization
	void Start()
	{
	    RemoteSettingsUpdated();
	    RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(RemoteSettingsUpdated);

		if (FingerJetsPrefs.AdFree) {
			return;
		}
		// The first five starts of a session never show an ad; they only raise GamesSinceAd.
		if (GamesThisSession++ < 5) {
			GamesSinceAd++;
			return;
		}
		if (GameController.Mode == GameController.GameMode.TUTORIAL) {
			return;
		}

        float rvalue = Random.value;
        if (GamesSinceAd >= MinimumGamesBetween && Random.value <= RandomChance) {
			if (Advertisement.IsReady()) {
				Debug.Log("Triggering ad");
				// Pausing time freezes the game while the ad plays. HandleShowResult restores it
				// whatever the result.
				Time.timeScale = 0;

				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;

				Advertisement.Show(options);
				GamesSinceAd = 0;
			}
		} else {
			GamesSinceAd++;
		}
	}

	void HandleShowResult (ShowResult result)
	{
		Time.timeScale = 1;
	}

    void OnDestroy()
    {
        RemoteSettings.Updated -= RemoteSettingsUpdated;
    }

    void RemoteSettingsUpdated()
    {
        RandomChance = RemoteSettings.GetFloat("AdvertisementChance");
    }
}
