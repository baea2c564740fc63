using System;
using System.Linq;
using Acme.Gui.Signals;
using Construct;
using Construct.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Acme.Interfaces;
using Host;
using InteractableInterface.StandartView;
using Survival.Components;
using Survival.Controllers;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Controllers.Windows.NeedMore;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Signals;
using Survival.Widgets;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using Survival.Scales.Interfaces;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using Xunit;
using Zenject;
using static Game.Tests.UiActions;
using Object = UnityEngine.Object;

namespace Game.Tests.Crafting
{
    /// <summary>
    /// Stations' processes: the process limit, need more and buy more, speed-ups, rain catcher
    /// water, and the crafting window's tabs.
    /// </summary>
    public class StationProcessesTests
    {
        // Its HUD marker opens it
        private static void Open(DiContainer c, UIStationComponent station)
        {
            var instance = c.Resolve<StationManager>().FindInstance(station.Uid);
            // Single throws unless exactly one station marker is for this instance.
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m is Markers.Models.StationMarker s && s.Instance == instance));
        }

        /// <summary>
        /// The bonfire's progress slot at the index, read from private fields.
        /// </summary>
        private static UIBonfireProgressSlot Slot(UIStationBonfirePanel view, int index) => (UIBonfireProgressSlot)Field<Array>(Field(view, "_progressDisplay"), "_slots").GetValue(index);

        // the backpack's fish dropped on the open bonfire's input and cooked
        private static void Cook(DiContainer c, IStorage backpack)
        {
            CraftingTests.DropOnInput(backpack, "Fish");
            Click(Field(c.Resolve<UIStationBonfirePanel>(), "_resultDisplay"), "_cook");
        }

        [Fact]
        public void SixBonfiresFromHookedThatchCookUpToTheProcessLimitThenNeedMoresOkOpensBuyMoreAndASpeedUpForDublonsFreesAPlace()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                // Gives the dublons the speed-up below spends; one is spent, leaving 2.
                Shop.ShopTests.TakeFreeDublons(1);
                var processes = c.Resolve<ProcessesManager>();
                var stations = c.Resolve<StationManager>();

                // six barrels' thatch makes six bonfires, each placed where the game turns the player; their fish (a barrel's each, or two where the hook caught two), one stack, go to the backpack
                Time.timeScale = 4f;
                // One barrel more than the process limit: one bonfire for each process, and one
                // over.
                for (var i = 0; i <= processes.GetMax(); i++)
                {
                    Inventory.PickupsTests.HookABarrel();
                }
                Time.timeScale = 1f;
                // Zero barrels, as they were hooked above.
                var fires = Enumerable.Range(0, processes.GetMax() + 1).Select(i => CraftingTests.CraftAndPlace("Bonfire", 0)).ToArray();
                var backpack = CraftingTests.ToBackpack(c, "Fish");
                // The fish count before cooking, to check that one fish goes per process.
                var fish = c.Resolve<StackContainer>().Count(new ThingType("Fish"));

                // each takes one fish off the stack and cooks it, a process each up to the limit; the sixth opens need more, and its ok buy more with ProcessesSettings' timers
                for (var i = 0; i < processes.GetMax(); i++)
                {
                    Open(c, fires[i]);
                    Cook(c, backpack);
                    CraftingTests.Close();
                }
                // With the limit of five that the name gives, five processes run and five fish
                // have left the stack.
                Assert.Equal((processes.GetMax(), fish - processes.GetMax()), (processes.GetCurrent(), c.Resolve<StackContainer>().Count(new ThingType("Fish"))));
                Open(c, fires[processes.GetMax()]);
                Cook(c, backpack);
                var needMore = Object.FindObjectOfType<NeedMoreProcessesView>();
                Assert.True(needMore.gameObject.activeInHierarchy);
                // Over the limit nothing is cooked; the output stays empty.
                Assert.True(stations.FindInstance(fires[processes.GetMax()].Uid).StorageOutput.Cells[0].IsEmpty());
                Click(needMore, "_ok");
                GameHost.Run(0.5f);
                var buyMore = Object.FindObjectOfType<BuyMoreView>();
                Assert.True(buyMore.gameObject.activeInHierarchy);
                // The buy more window shows the timers and prices from ProcessesSettings.
                Assert.Equal(new[] { "12 hours", "1 day", "3 days" }, Field<BuyMorePrintTime[]>(buyMore, "_printTime1").Select(t => t.GetComponent<UnityEngine.UI.Text>().text));
                Assert.Equal(new[] { "5", "8", "20" }, Field<BuyMoreButton[]>(buyMore, "_buttons").Select(b => Field<UnityEngine.UI.Text>(b, "_cost").text));
                // Buy more closes first, then the station's window under it.
                Click(buyMore, "_close");
                CraftingTests.Close();

                // the first bonfire's fish sped up for its minute's dublon: it is cooked and its process ends, so the sixth cooks the fish that waited on its input
                Open(c, fires[0]);
                Click(Slot(c.Resolve<UIStationBonfirePanel>(), 0), "_speedUp");
                Assert.Equal(2, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal("CookedFish", stations.FindInstance(fires[0].Uid).StorageOutput.Cells[0].Thing.Uid.Uid);
                // The sped-up process ends, which frees one place under the limit.
                Assert.Equal(processes.GetMax() - 1, processes.GetCurrent());
                CraftingTests.Close();
                Open(c, fires[processes.GetMax()]);
                // A second cook press; the fish has waited on the input since the one refused
                // above.
                Click(Field(c.Resolve<UIStationBonfirePanel>(), "_resultDisplay"), "_cook");
                Assert.Equal("CookedFish", stations.FindInstance(fires[processes.GetMax()].Uid).StorageOutput.Cells[0].Thing.Uid.Uid);
            }
        }

        [Fact]
        public void ASpeedUpWithoutTheDublonsItAsksLeavesTheFishCooking()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var fire = CraftingTests.CraftAndPlace("Bonfire");
                var backpack = CraftingTests.ToBackpack(c, "Fish");
                CraftingTests.Open(fire);
                Cook(c, backpack);
                // Cooking has run a while, but is not done.
                GameHost.Run(0.6f);

                Click(Slot(c.Resolve<UIStationBonfirePanel>(), 0), "_speedUp");
                // No dublons were given in this test, so the speed-up cannot be paid.
                Assert.Equal(0, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal(2, c.Resolve<StationManager>().FindInstance(fire.Uid).Data.Single(d => d.Key == "Cell0").Value); // still cooking
                // The process still counts.
                Assert.Equal(1, c.Resolve<ProcessesManager>().GetCurrent());
            }
        }

        [Fact]
        public void TheRainCatchersWaterTakenWhenThirstyIsDrunkThenWithAFullThirstItStaysAndOpensTheStoragePopup()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                Shop.ShopTests.TakeFreeDublons(1);
                var catcher = CraftingTests.CraftAndPlace("RainCatcher", 3); // 6 thatch: 4 for the rain catcher, 2 for its water
                CraftingTests.ToBackpack(c, "Thatch"); // it takes its ingredients from the backpack
                CraftingTests.Open(catcher);
                var view = c.Resolve<UIStationUpgradablePanel>();
                var thirst = c.Resolve<ICharacteristicManager>().GetCharacteristic("Thirst");
                // The single recipe is chosen, made, and sped up with the popup's dublons button.
                void Water() // the recipe chosen, made and sped up
                {
                    c.Resolve<UIRecipesUpgradablePanel>().GetComponentsInChildren<UIRecipeUpgradableSlot>(true).Single().OnPointerClick(null);
                    Click(Field(view, "_resultDisplay"), "_cook");
                    Click(Slot(view, 0), "_speedUp");
                    Click(Object.FindObjectOfType<SpeedUpPopup>(), "_dublonsButton");
                }

                Water();
                Assert.Equal(3, c.Resolve<ICurrencyAmount>().Currency); // the rain catcher's first speed-up is free

                // thirst has fallen while the barrels came: the water taken is drunk
                var before = thirst.Value;
                Click(Slot(view, 0), "_take");
                // Taking water while thirsty drinks it.
                Assert.True(thirst.Value > before);
                Assert.True(c.Resolve<StationManager>().FindInstance(catcher.Uid).StorageOutput.Cells[0].IsEmpty());

                // thirst is full: the next water stays and the popup offers the water storage
                Water();
                // The second water fills thirst to its maximum before it is taken.
                Assert.Equal(thirst.Max, thirst.Value);
                Click(Slot(view, 0), "_take");
                Assert.True(Object.FindObjectOfType<UIGoToStatusStoragePopup>().gameObject.activeInHierarchy);
                // With thirst full, the water stays in the output.
                Assert.False(c.Resolve<StationManager>().FindInstance(catcher.Uid).StorageOutput.Cells[0].IsEmpty());
            }
        }

        [Fact]
        public void TheCraftingWindowsTabsSwitchBetweenTheRecipeTypesAndBackToRaft()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                GameHost.Run(1f); // the first quest's look at its box locks the HUD a while
                var hud = c.Resolve<UIHudControlsPanel>();
                var panel = c.Resolve<UICraftRecipesStudiedPanel>();
                var tabs = Field<Array>(Field(panel, "_switchGroup"), "_tabs").Cast<UITabSwitchGroup.Tab>().ToArray();
                UISimpleButton Tab(string type) => tabs.Single(t => t.Type == type).Button;
                // Single throws unless exactly one tab shows its selected mark.
                string Selected() => tabs.Single(t => t.Selected.activeSelf).Type;
                // The slots must show exactly the visible recipes of the type, in their Order.
                string[] Of(string type) => c.Resolve<Items>().Recipes.Where(r => r.IsVisible && r.Type == type).OrderBy(r => r.Order).Select(r => r.Uid).ToArray();
                string[] Shown() => panel.GetComponentsInChildren<UICraftRecipeStudiedSlot>().Select(s => s.GetComponent<InteractableComponent>().ComponentUid).ToArray();

                Click(hud, "_craftingButton");
                GameHost.Run(0.3f);
                // The first opening shows the Raft tab.
                Assert.Equal(Of("Raft"), Shown());
                Assert.Equal("Raft", Selected());

                Tab("Clothes").OnPointerClick(null);
                Assert.Equal(Of("Clothes"), Shown());
                CraftingTests.Close();

                // it opens again on Clothes, and the Raft tab leads back
                Click(hud, "_craftingButton");
                GameHost.Run(0.3f);
                // The window keeps the last chosen tab after it is closed.
                Assert.Equal("Clothes", Selected());
                Tab("Raft").OnPointerClick(null);
                Assert.Equal(Of("Raft"), Shown());
                Assert.Equal("Raft", Selected());
            }
        }
    }
}
