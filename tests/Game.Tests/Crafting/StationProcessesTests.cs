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
    public class StationProcessesTests
    {
        // A station put on the raft beside the others, as the build activity places it, and opened as a tap on it does: the rule needs more than the raft holds
        private static UIStationComponent Build(DiContainer c, string station)
        {
            var builder = c.Resolve<Builder>();
            return builder.Create(builder.GetElement(station), Air.Center, new Vector3(Object.FindObjectsOfType<UIStationComponent>().Length + 3, 0, 0), Quaternion.identity)
                .GetComponent<UIStationComponent>();
        }

        private static void Open(DiContainer c, UIStationComponent station)
        {
            c.Resolve<OpenStation>().Fire(station); // the Station activity, as a tap on it
            GameHost.Run(0.3f);
        }

        private static UIBonfireProgressSlot Slot(UIStationBonfirePanel view, int index) => (UIBonfireProgressSlot)Field<Array>(Field(view, "_progressDisplay"), "_slots").GetValue(index);

        // the backpack cell's fish tapped in the open window's inventory, dropped on the input and cooked
        private static void Cook(DiContainer c, int cell)
        {
            var view = c.Resolve<UIStationBonfirePanel>();
            UiActions.Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory")[cell].OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
            Field<ItemDropZone>(view, "_dropZone").OnDrop(null);
            Click(Field(view, "_resultDisplay"), "_cook");
        }

        [Fact]
        public void BonfiresCookUpToTheProcessLimitThenNeedMoreOpensAndASpeedUpForDublonsFreesAPlace()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                Shop.ShopTests.TakeFreeDublons(1);
                var processes = c.Resolve<ProcessesManager>();
                var backpack = c.ResolveId<IStorage>("backpack");
                var fires = Enumerable.Range(0, processes.GetMax() + 1).Select(i => Build(c, "Bonfire")).ToArray();
                for (var i = 0; i < fires.Length; i++)
                {
                    backpack.Cells[i].Put(c.Resolve<Items>().Get(new ThingType("Fish")), 1);
                }

                for (var i = 0; i < processes.GetMax(); i++)
                {
                    Open(c, fires[i]);
                    Cook(c, i);
                    CraftingTests.Close();
                }
                Assert.Equal(processes.GetMax(), processes.GetCurrent());
                Open(c, fires[processes.GetMax()]);
                Cook(c, processes.GetMax());
                Assert.True(Object.FindObjectOfType<NeedMoreProcessesView>().gameObject.activeInHierarchy);
                Assert.True(c.Resolve<StationManager>().FindInstance(fires[processes.GetMax()].Uid).StorageOutput.Cells[0].IsEmpty());
                Click(Object.FindObjectOfType<NeedMoreProcessesView>(), "_cancel");
                CraftingTests.Close();

                // the first bonfire's fish sped up for its minute's dublon: it is cooked and its process ends
                Open(c, fires[0]);
                Click(Slot(c.Resolve<UIStationBonfirePanel>(), 0), "_speedUp");
                Assert.Equal(2, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal("CookedFish", c.Resolve<StationManager>().FindInstance(fires[0].Uid).StorageOutput.Cells[0].Thing.Uid.Uid);
                Assert.Equal(processes.GetMax() - 1, processes.GetCurrent());
                CraftingTests.Close();
                Open(c, fires[processes.GetMax()]);
                Cook(c, processes.GetMax());
                Assert.Equal("CookedFish", c.Resolve<StationManager>().FindInstance(fires[processes.GetMax()].Uid).StorageOutput.Cells[0].Thing.Uid.Uid);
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
                Cook(c, Array.FindIndex(backpack.Cells, cell => cell.Thing?.Uid.Uid == "Fish"));
                GameHost.Run(0.6f);

                Click(Slot(c.Resolve<UIStationBonfirePanel>(), 0), "_speedUp");
                Assert.Equal(0, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal(2, c.Resolve<StationManager>().FindInstance(fire.Uid).Data.Single(d => d.Key == "Cell0").Value); // still cooking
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
                Assert.True(thirst.Value > before);
                Assert.True(c.Resolve<StationManager>().FindInstance(catcher.Uid).StorageOutput.Cells[0].IsEmpty());

                // thirst is full: the next water stays and the popup offers the water storage
                Water();
                Assert.Equal(thirst.Max, thirst.Value);
                Click(Slot(view, 0), "_take");
                Assert.True(Object.FindObjectOfType<UIGoToStatusStoragePopup>().gameObject.activeInHierarchy);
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
                string Selected() => tabs.Single(t => t.Selected.activeSelf).Type;
                string[] Of(string type) => c.Resolve<Items>().Recipes.Where(r => r.IsVisible && r.Type == type).OrderBy(r => r.Order).Select(r => r.Uid).ToArray();
                string[] Shown() => panel.GetComponentsInChildren<UICraftRecipeStudiedSlot>().Select(s => s.GetComponent<InteractableComponent>().ComponentUid).ToArray();

                Click(hud, "_craftingButton");
                GameHost.Run(0.3f);
                Assert.Equal(Of("Raft"), Shown());
                Assert.Equal("Raft", Selected());

                Tab("Clothes").OnPointerClick(null);
                Assert.Equal(Of("Clothes"), Shown());
                CraftingTests.Close();

                // it opens again on Clothes, and the Raft tab leads back
                Click(hud, "_craftingButton");
                GameHost.Run(0.3f);
                Assert.Equal("Clothes", Selected());
                Tab("Raft").OnPointerClick(null);
                Assert.Equal(Of("Raft"), Shown());
                Assert.Equal("Raft", Selected());
            }
        }
    }
}
