using UnityEngine;
using UnityEngine.SceneManagement;

public static class SocialController
{
    public static bool signedIn { get; private set; }

    static SocialController()
    {
        // every scene has its own AchievementHandler: once signed in, each one loads the user's achievements
        SceneManager.sceneLoaded += (scene, mode) => LoadAchievements();
    }

    public static void SignIn()
    {
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("Signed in: " + success);
            signedIn = success;
            LoadAchievements();
        });
    }

    static void LoadAchievements()
    {
        if (signedIn && AchievementHandler.Instance)
        {
            AchievementHandler.Instance.LoadAchievements();
        }
    }
}
