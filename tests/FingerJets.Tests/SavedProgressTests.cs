/*
 * Plays level_1_1 to a landing, then calls Start and checks that the level result and the
 * games-played total are read back from the saved data.
 */
using UnityEngine;
using Xunit;

namespace FingerJets.Tests
{
    public class SavedProgressTests : GameTest
    {
        [Fact]
        public void LevelResultSurvivesANewRun()
        {
            EnterLevel("level_1_1");
            SkipIntro();
            Host.Run(1.5f);
            Land();
            Start();
            var kept = SaveData.Save.GetLevelResult("level_1_1");
            Assert.NotNull(kept);
            Assert.InRange(kept.time, 5f, 8f);
            Assert.Equal(1, SaveData.Save.GetNumberStatTotal(FJStat.GAMES_PLAYED));
        }
    }
}
