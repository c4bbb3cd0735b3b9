/*
 * Static wrapper over PlayerPrefs for settings and flags. Each property reads or writes its own
 * key on every access, and nothing is cached. Booleans are stored as 1 or 0 and read back as true
 * for any value above zero. Sound and PromptToSignIn default to true and the other flags to false.
 * InstallID creates and stores an identifier the first time it is read.
 */
using UnityEngine;

public static class FingerJetsPrefs {
    private const string SOUND_PREF = "FJ_SOUND_ENABLED";
    private const string SFX_VOL_PREF = "FJ_SFX_VOLUME";
    private const string MUSIC_VOL_PREF = "FJ_MUSIC_VOLUME";
    private const string FPS_PREF = "FJ_SHOW_FPS";
    private const string AD_FREE_PREF = "FJ_AD_FREE";
    private const string AD_FREE_PURCHASE_PREF = "FJ_AD_FREE_PURCHASE";
    private const string TUTORIAL_PREF = "FJ_TUTORIAL";
    private const string TUTORIAL_COMPLETED_PREF = "FJ_TUTORIAL_COMPLETE";
    private const string PROMPT_SIGN_IN_PREF = "FJ_PROMPT_SIGN_IN";
    private const string INSTALL_ID_PREF = "FJ_INSTALL_ID";

    public static bool Sound {
        get {
            return PlayerPrefs.GetInt(SOUND_PREF, 1) > 0;
        }
        set {
            Debug.Log("Toggle sound: " + value);
            PlayerPrefs.SetInt(SOUND_PREF, value ? 1 : 0);
        }
    }

    /// <summary>
    /// The default is returned only when the key is missing; a stored 0 is returned as 0.
    /// </summary>
    private const float DEFAULT_MUSIC_VOLUME = 0.65f;
    public static float MusicVolume {
        get {
            return PlayerPrefs.GetFloat(MUSIC_VOL_PREF, DEFAULT_MUSIC_VOLUME);
        }
        set {
            PlayerPrefs.SetFloat(MUSIC_VOL_PREF, value);
        }
    }

    private const float DEFAULT_SFX_VOLUME = 1;
    public static float SfxVolume {
        get {
            return PlayerPrefs.GetFloat(SFX_VOL_PREF, DEFAULT_SFX_VOLUME);
        }
        set {
            PlayerPrefs.SetFloat(SFX_VOL_PREF, value);
        }
    }

    public static bool FPS {
        get {
            return PlayerPrefs.GetInt(FPS_PREF, 0) > 0;
        }
        set {
            PlayerPrefs.SetInt(FPS_PREF, value ? 1 : 0);
        }
    }

    public static bool AdFree {
        get {
            return PlayerPrefs.GetInt(AD_FREE_PREF, 0) > 0;
        }
        set {
            PlayerPrefs.SetInt(AD_FREE_PREF, value ? 1 : 0);
        }
    }

    public static bool AdFreePurchase {
        get {
            return PlayerPrefs.GetInt(AD_FREE_PURCHASE_PREF, 0) > 0;
        }
        set {
            PlayerPrefs.SetInt(AD_FREE_PURCHASE_PREF, value ? 1 : 0);
        }
    }

    public static bool TutorialLaunched {
        get {
            return PlayerPrefs.GetInt(TUTORIAL_PREF, 0) > 0;
        }
        set {
            PlayerPrefs.SetInt(TUTORIAL_PREF, value ? 1 : 0);
        }
    }

    public static bool TutorialCompleted {
        get {
            return PlayerPrefs.GetInt(TUTORIAL_COMPLETED_PREF, 0) > 0;
        }
        set {
            PlayerPrefs.SetInt(TUTORIAL_COMPLETED_PREF, value ? 1 : 0);
        }
    }

    public static bool PromptToSignIn {
        get {
            return PlayerPrefs.GetInt(PROMPT_SIGN_IN_PREF, 1) > 0;
        }
        set {
            PlayerPrefs.SetInt(PROMPT_SIGN_IN_PREF, value ? 1 : 0);
        }
    }

    public static string GenerateInstallID() {
        System.Random random = new System.Random();
        // The reference instant is fixed, so only the elapsed whole seconds feed the ID.
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double seconds = (System.DateTime.UtcNow - epoch).TotalSeconds;
        // The ID has the form language-platform-timestamp-random, with both numbers in hex; for
        // example, 255 seconds prints as FF. The random part is below one billion, which separates
        // installs generated in the same second.
        return string.Format("{0}-{1}-{2:X}-{3:X}",
            Application.systemLanguage,
            Application.platform,
            System.Convert.ToInt32(seconds),
            random.Next(1000000000));
    }

    public static string InstallID {
        get {
            // Empty is the missing-key sentinel, so a missing or stored-empty value triggers
            // generation. The new ID is saved so that later reads return the same string.
            string id = PlayerPrefs.GetString(INSTALL_ID_PREF, string.Empty);
            if (string.IsNullOrEmpty(id)) {
                id = GenerateInstallID();
                PlayerPrefs.SetString(INSTALL_ID_PREF, id);
                Debug.Log("Generating new install id " + id);
            }
            Debug.Log("Using install id " + id);
            return id;
        }
    }

}
