using DefaultNamespace.Survival.Days;
using Host;
using Survival.Views;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.Player
{
    public class NeedsAndToolsTests
    {
        [Fact]
        public void ThirtySecondsAfterPlayThePlayerStillStandsOnTheRaft()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Map");
                GameHost.Run(0.5f);
                UiActions.Click(Object.FindObjectOfType<MainScreen.MainScreenWindow2>(), "_playButton");
                GameHost.Run(30f);
                var player = Object.FindObjectOfType<Movement>();
                Assert.True(player.Grounded);
                Assert.False(player.IsSwimming());
                Assert.Equal(new Vector3(0f, 0.9f, 0f), player.Position); // on the start raft's foundation at the origin
            }
        }

        [Fact]
        public void TheDaysCounterCountsEachNewDayOfTheSunAndKeepsIt()
        {
            using (new TempDataPath())
            {
                Quests.QuestsTests.StartGame();
                Assert.Equal("1", Days());

                // the sun's day (600 s) passes, thirty times as fast
                Time.timeScale = 30f;
                GameHost.Run(601f);
                Assert.Equal("2", Days());

                Quests.QuestsTests.StartGame();
                Assert.Equal("2", Days());
            }
        }

        private static string Days() => UiActions.Field<UnityEngine.UI.Text>(Object.FindObjectOfType<DaysView>(true), "_amountDays").text;
    }
}
