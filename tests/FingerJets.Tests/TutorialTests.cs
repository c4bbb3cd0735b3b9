/*
 * Plays through the tutorial step by step, checking that each prompt object appears in order and
 * that input, stillness, paddle angle and coin pickups move it on. A frame run with Time.timeScale
 * at 0 removes the current prompt, so the test sets the scale to 0 to dismiss a prompt and back to
 * 1 to continue. TutorialCompleted stays false until all three free coins are touched. After that
 * a fresh run sends Play straight to WorldSelect.
 */
using Cinemachine;
using UnityEngine;
using Xunit;

namespace FingerJets.Tests
{
    public class TutorialTests : GameTest
    {
        [Fact]
        public void TutorialTeachesTheJetsAndIsRememberedOnceDone()
        {
            Load("menu");
            Click("Play");
            WaitForScene("tutorial");
            Assert.Equal(GameController.GameMode.TUTORIAL, GameController.Mode);
            Assert.Equal(0.05f, Find<CinemachineFramingTransposer>("CloseCam").m_DeadZoneWidth);
            Assert.True(Find("GoStraight").activeSelf);
            Assert.Null(GameObject.Find("StandStill"));
            Time.timeScale = 0;
            Host.Frame();
            Assert.Null(GameObject.Find("GoStraight"));
            Time.timeScale = 1;
            Host.Frame();

            Press("Left", "Right");
            Host.Run(1f);
            Assert.True(Find("ThatsIt").activeSelf);
            Time.timeScale = 0;
            Host.Frame();
            Assert.Null(GameObject.Find("ThatsIt"));
            Time.timeScale = 1;
            Host.Run(1.2f);
            Assert.True(Find("GoodJob").activeSelf);
            Release("Left", "Right");
            Host.Run(1.1f);
            Assert.True(Find("StandStill").activeSelf);

            // Freezing the paddle and clearing its velocity makes it stand still, which leads to
            // HoverThatsIt and then AngleChange.
            var body = Paddle.GetComponent<Rigidbody2D>();
            body.constraints = RigidbodyConstraints2D.FreezeAll;
            body.velocity = Vector2.zero;
            Host.Run(2.5f);
            Assert.True(Find("HoverThatsIt").activeSelf);
            Host.Run(4f);
            Assert.True(Find("AngleChange").activeSelf);
            Assert.Null(GameObject.Find("GreatJob"));

            var angle = Find<AngleChangeController>("AngleChange");
            // Each pass tilts the paddle to angle.Tick times 30 degrees and waits 3.2 s. The coin
            // count should then equal the pass number, 1 through 5.
            for (int i = 1; i <= 5; i++)
            {
                Paddle.transform.rotation = Quaternion.Euler(0, 0, angle.Tick * 30);
                Host.Run(3.2f);
                Assert.Equal(i, Paddle.COINS);
            }
            Host.Run(1.1f);
            Assert.True(Find("FreePlay").activeSelf);
            Assert.Null(GameObject.Find("HUD"));
            // In free play the HUD is gone and the camera dead zone drops from 0.05 to 0.
            Assert.Equal(0f, Find<CinemachineFramingTransposer>("CloseCam").m_DeadZoneWidth);
            Assert.False(FingerJetsPrefs.TutorialCompleted);
            for (int i = 1; i <= 3; i++) Host.Touch(Paddle.gameObject, Find("FreeCoin" + i));
            Host.Frame();
            Assert.Null(GameObject.Find("Tutorial"));
            Assert.True(FingerJetsPrefs.TutorialCompleted);

            Start();
            Load("menu");
            Click("Play");
            Assert.True(Find("WorldSelect").activeSelf);
        }
    }
}
