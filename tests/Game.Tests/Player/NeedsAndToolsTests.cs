using System.Collections.Generic;
using DefaultNamespace.Survival.Days;
using Host;
using Survival.Components;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests.Player
{
    public class NeedsAndToolsTests
    {
        private static DiContainer GameScene()
        {
            GameHost.Start("Game");
            GameHost.Run(0.5f);
            return Object.FindObjectOfType<SceneContext>().Container;
        }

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
                GameScene();
                Assert.Equal("1", Days());

                // the sun's day (600 s) passes, thirty times as fast
                Time.timeScale = 30f;
                GameHost.Run(601f);
                Assert.Equal("2", Days());

                GameScene();
                Assert.Equal("2", Days());
            }
        }

        [Fact]
        public void APickedUpThingGivesItsItemsAndExperienceButASpecialOneIsLeft()
        {
            using (new TempDataPath())
            {
                var container = GameScene();
                var added = new List<string>();
                var experience = new List<int>();
                container.Resolve<AddItem>().Listen((uid, count) => added.Add(uid + "x" + count));
                container.Resolve<AddExpirience>().Listen(experience.Add);
                var barrel = new GameObject("Barrel").AddComponent<PickableComponent>();
                barrel.Uid = "Barrel"; // data/Settings/Pickables

                // as a tap on an island's item picks it up
                container.Resolve<DoPickup>().Fire(barrel);
                Assert.Equal(new[] { "Thatchx2", "Fishx1" }, added);
                Assert.Equal(new[] { 5 }, experience);

                var special = new GameObject("Barrel").AddComponent<PickableComponent>();
                special.Uid = "Barrel";
                special.Special = true;
                container.Resolve<DoPickup>().Fire(special);
                Assert.Equal(2, added.Count);
            }
        }

        private static string Days() => UiActions.Field<UnityEngine.UI.Text>(Object.FindObjectOfType<DaysView>(true), "_amountDays").text;
    }
}
