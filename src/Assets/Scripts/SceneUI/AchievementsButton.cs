/*
 * Opens the achievements screen when signed in, and starts sign-in otherwise.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsButton : MonoBehaviour
{
    public void ClickButton()
    {
        if (SocialController.signedIn) {
            Social.ShowAchievementsUI();
        } else {
            SocialController.SignIn();
        }
    }
}
