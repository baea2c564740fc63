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

            return done();
        }

        [Fact]
        public void AVideoForDublonsThatNoAdHasLoadedEndsAsUnavailableWithoutTheReward()
        {
            using (new TempDataPath())
            {
                var container = StartGame(10);
                var balance = container.Resolve<ICurrencyAmount>();

                // the HUD's free coins button (shown once the bank's video timer is full) asks first, then the video is waited for
                container.Resolve<ShowFreeCoinsManager.Set>().Fire(1, 1);
                Click(Object.FindObjectOfType<ShowFreeCoinsPanel>(), "_button");
                Click(Object.FindObjectOfType<UIVideoForDublons>(), "_yesButton");

                // StepableManager steps the ad waiting each frame once all its stepables build (it waits for the belt's binding)
                var advertise = container.Resolve<AdvertiseShow>();
                Assert.True(RunUntil(() => Object.FindObjectOfType<UIVideoUnavailablePopup>() != null, advertise.Step, 10));
                Assert.Equal(10, balance.Currency);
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
                JsonUtility.FromJsonOverwrite("{\"_isActive\": true, \"_groups\": [{\"Percent\": 50}, {\"Percent\": 50}]}", setting);
                var group = new AbTestManager(new MockDataService(), setting).Group;
                Assert.Contains(group, new[] { 0, 1 });
                Assert.Equal(new[] { "A", "B" }[group], new AbTestManager(new MockDataService(), setting).GetGroupData(new[] { "A", "B" }));

                Engine.Reset();
                for (var i = 0; i < 10; i++)
                {
                    Assert.Equal(group, new AbTestManager(new MockDataService(), setting).Group);
                }

                var inactive = new AbTestManager(new MockDataService(), ScriptableObject.CreateInstance<AbTestSetting>());
                Assert.Equal(-1, inactive.Group);
                Assert.Equal("", inactive.GetGroupName());
                Assert.Equal("A", inactive.GetGroupData(new[] { "A", "B" }));
            }
        }

        [Fact]
        public void TheNoAdsPopupLeadsToTheBankWhoseDublonsTurnTheAdsOffForGood()
        {
            using (new TempDataPath())
            {
                var container = StartGame(10);
                container.Resolve<AdvertiseShow.Transitions>().DisableAdv.Fire();
                Click(Object.FindObjectOfType<UIInfoWindowNoAdv>(), "_okButton");
                Assert.True(container.Resolve<BankManager>().IsOpen);

                // dublons that the shop gives (its free dublons cell) turn the ads off, kept after a restart
                var cells = (List<ModernShopBaseCellView>)typeof(ModernShopView).GetField("_cells", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<ModernShopView>());
                Click(cells[3], "_button");
                Assert.Equal(13, container.Resolve<ICurrencyAmount>().Currency);
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                Assert.True((bool)typeof(AdvertiseShow).GetField("_advDisabled", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scene.Resolve<AdvertiseShow>()));
            }
        }
    }
}
