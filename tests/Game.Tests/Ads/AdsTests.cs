using System.Diagnostics;
using Acme.Gui;
using Acme.Interfaces;
using DefaultNamespace;
using Survival.ShowFreeCoins;
using Survival.Views.UIView;
using UnityEngine.StandIn;
using Xunit;
using static Game.Tests.Shop.ShopTests;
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

                // the HUD's free coins button (shown once the bank's video timer is full) asks first, then the video is waited for;
                // the panel is attached as HudPanelManager does (the HUD waits for SaveGameManager)
                var freeCoins = container.Resolve<ShowFreeCoinsManager>();
                freeCoins.Attach(Object.FindObjectOfType<UIHudInterface>().transform);
                freeCoins.Listen();
                container.Resolve<ShowFreeCoinsManager.Set>().Fire(1, 1);
                Click(Object.FindObjectOfType<ShowFreeCoinsPanel>(), "_button");
                Click(Object.FindObjectOfType<UIVideoForDublons>(), "_yesButton");

                // StepableManager steps the ad waiting each frame once all its stepables build (it waits for the belt's binding)
                var advertise = container.Resolve<AdvertiseShow>();
                Assert.True(RunUntil(() => Object.FindObjectOfType<UIVideoUnavailablePopup>() != null, advertise.Step, 10));
                Assert.Equal(10, balance.Currency);
            }
        }
    }
}
