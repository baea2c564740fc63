using System.Collections.Generic;
using Construct;
using Construct.Controllers;
using DefaultNamespace.Survival.Days;
using Host;
using Survival.Components;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIPanels;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.EventSystems;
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
        public void ATapOnAStationOnTheRaftOpensItsWindow()
        {
            using (new TempDataPath())
            {
                var container = GameScene();
                var builder = container.Resolve<Builder>();
                var bonfire = builder.Create(builder.GetElement("Bonfire"), Air.Center, new Vector3(1, 0, 1), Quaternion.identity);
                var opened = new List<UIStationComponent>();
                container.Resolve<OpenStation>().Listen(opened.Add);

                Tap(bonfire.transform.position + Vector3.up * 0.5f);
                GameHost.Run(0.3f);
                Assert.Equal(new[] { bonfire.GetComponent<UIStationComponent>() }, opened);
                Assert.True(container.Resolve<UIStationBonfirePanel>().gameObject.activeInHierarchy);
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

        // A tap on the screen where the main camera shows the point.
        private static void Tap(Vector3 point)
        {
            var screen = (Vector2)Camera.main.WorldToScreenPoint(point);
            Object.FindObjectOfType<UIGameWorldRaycast>().OnPointerClick(new PointerEventData(null) { position = screen, pressPosition = screen });
        }

        private static string Days() => UiActions.Field<UnityEngine.UI.Text>(Object.FindObjectOfType<DaysView>(true), "_amountDays").text;
    }
}
