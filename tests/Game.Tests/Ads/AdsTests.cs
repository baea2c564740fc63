using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Acme.AbTest;
using Acme.AbTest.Model;
using Acme.Cloud.DataService;
using Acme.Gui;
using Acme.Interfaces;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using Host;
using Survival.Windows;
using Push.Local;
using Survival.ShowFreeCoins;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using static Game.Tests.Shop.ShopTests;
using static Game.Tests.UiActions;
using Object = UnityEngine.Object;

namespace Game.Tests.Ads
{
    public class AdsTests
    {
        // Runs frames until the condition holds or some seconds of real time (the ads wait by the clock) have passed.
        private static bool RunUntil(System.Func<bool> done, System.Action step, int seconds)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Engine.Frame();
                step();
            }

            // Checked once more after the loop, so a condition met on the last allowed frame still
            // counts as success.
            return done();
        }

        [Fact]
        public void AVideoForDublonsThatNoAdHasLoadedEndsAsUnavailableWithoutTheReward()
        {
            using (new TempDataPath())
            {
                var container = World.WorldTests.PlayToTheIsland();
                var balance = container.Resolve<ICurrencyAmount>();

                // the HUD's free coins button shows once the tutorial is done (Quest12: it starts on the island once the box window has closed, and counts at the next statistic, the backpack opened and closed) and the bank's video timer is full (two minutes of play)
                var box = Object.FindObjectsOfType<DropContainers01.DropContainerComponent>().Single(d => d.name == "Box(Clone)");
                // The box's marker is picked by its Uid, which is the box's instance id as text.
                World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m.Uid == box.gameObject.GetInstanceID().ToString()));
                Click(Object.FindObjectOfType<Survival.Views.UIPanels.UIDropContainerPanel>(), "_onTakeAll");
                GameHost.Run(0.5f);
                Click(Object.FindObjectOfType<Survival.Views.UIView.UIHudControlsPanel>(), "_backpackButton");
                GameHost.Run(0.3f);
                Crafting.CraftingTests.Close();
                var panel = Object.FindObjectOfType<ShowFreeCoinsPanel>(true);
                // At most 120 one-second runs, the bank's two-minute video timer, with the panel
                // checked after each.
                for (var i = 0; i < 120 && !panel.gameObject.activeInHierarchy; i++) GameHost.Run(1f);

                // it asks first, then the video is waited for
                Click(Object.FindObjectOfType<ShowFreeCoinsPanel>(), "_button");
                Click(Object.FindObjectOfType<UIVideoForDublons>(), "_yesButton");

                // StepableManager steps the ad waiting each frame once all its stepables build (it waits for the belt's binding)
                var advertise = container.Resolve<AdvertiseShow>();
                // The ad waiting is also stepped here every frame, for at most ten seconds of real
                // time, until the unavailable popup shows.
                Assert.True(RunUntil(() => Object.FindObjectOfType<UIVideoUnavailablePopup>() != null, advertise.Step, 10));
                // No ad was loaded, so no reward: the balance stays at zero.
                Assert.Equal(0, balance.Currency);
            }
        }

        [Fact]
        public void TheGameDrawsThePlayerAnAbTestGroup()
        {
            using (new TempDataPath())
            {
                GameHost.Start();
                Assert.Equal("GroupA", ProjectContext.Instance.Container.Resolve<AbTestManager>().GetGroupName());
            }
        }

        [Fact]
        public void AGroupIsDrawnByItsPercentAndKeptWhileAnInactiveTestGivesTheFirstData()
        {
            using (new TempDataPath())
            {
                var setting = ScriptableObject.CreateInstance<AbTestSetting>();
                // Two groups of 50 percent each, so the drawn group can only be 0 or 1.
                JsonUtility.FromJsonOverwrite("{\"_isActive\": true, \"_groups\": [{\"Percent\": 50}, {\"Percent\": 50}]}", setting);
                var group = new AbTestManager(new MockDataService(), setting).Group;
                Assert.Contains(group, new[] { 0, 1 });
                // GetGroupData returns the entry at the drawn group's index: group 0 gives "A",
                // group 1 gives "B".
                Assert.Equal(new[] { "A", "B" }[group], new AbTestManager(new MockDataService(), setting).GetGroupData(new[] { "A", "B" }));

                // The group must survive Engine.Reset and ten new managers, so it is kept rather
                // than drawn again each time.
                Engine.Reset();
                for (var i = 0; i < 10; i++)
                {
                    Assert.Equal(group, new AbTestManager(new MockDataService(), setting).Group);
                }

                // A setting made without the JSON is inactive: group -1, an empty name, and the
                // first data entry.
                var inactive = new AbTestManager(new MockDataService(), ScriptableObject.CreateInstance<AbTestSetting>());
                Assert.Equal(-1, inactive.Group);
                Assert.Equal("", inactive.GetGroupName());
                Assert.Equal("A", inactive.GetGroupData(new[] { "A", "B" }));
            }
        }

        [Fact]
        public void DublonsThatTheBanksFreeCellGivesTurnTheAdsOffForGood()
        {
            using (new TempDataPath())
            {
                // (the no-ads popup, AdvertiseShow's DisableAdv window, is opened by nothing in the game)
                var container = Quests.QuestsTests.StartGame();
                TakeFreeDublons(1);
                Assert.Equal(3, container.Resolve<ICurrencyAmount>().Currency);
                // The game is started again and the flag is read by reflection from the new
                // AdvertiseShow, so ads stay off across a restart.
                Quests.QuestsTests.StartGame();
                Assert.True((bool)typeof(AdvertiseShow).GetField("_advDisabled", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scene.Resolve<AdvertiseShow>()));
            }
        }
    }
}
