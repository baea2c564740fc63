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
        // A station on the raft, as the build activity places it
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

        // the backpack cell's fish tapped in the window's inventory, dropped on the input and cooked
        private static void Cook(DiContainer c, UIStationComponent bonfire, int cell)
        {
            Open(c, bonfire);
            var view = c.Resolve<UIStationBonfirePanel>();
            c.Resolve<SelectionManager>().OnClick(cell, c.ResolveId<IStorage>("backpack"));
            Field<ItemDropZone>(view, "_dropZone").OnDrop(null);
            Click(Field(view, "_resultDisplay"), "_cook");
        }

        [Fact]
        public void BonfiresCookUpToTheProcessLimitThenNeedMoreOpensAndASpeedUpForDublonsFreesAPlace()
        {
            using (new TempDataPath())
            {
                var c = GameScene.Start(10);
                var processes = c.Resolve<ProcessesManager>();
                var backpack = c.ResolveId<IStorage>("backpack");
                var fires = Enumerable.Range(0, processes.GetMax() + 1).Select(i => Build(c, "Bonfire")).ToArray();
                for (var i = 0; i < fires.Length; i++)
                {
                    backpack.Cells[i].Put(c.Resolve<Items>().Get(new ThingType("Fish")), 1);
                }

                for (var i = 0; i < processes.GetMax(); i++)
                {
                    Cook(c, fires[i], i);
                    c.Resolve<OnBack>().Fire();
                }
                Assert.Equal(processes.GetMax(), processes.GetCurrent());
                Cook(c, fires[processes.GetMax()], processes.GetMax());
                Assert.True(Object.FindObjectOfType<NeedMoreProcessesView>().gameObject.activeInHierarchy);
                Assert.True(c.Resolve<StationManager>().FindInstance(fires[processes.GetMax()].Uid).StorageOutput.Cells[0].IsEmpty());
                Click(Object.FindObjectOfType<NeedMoreProcessesView>(), "_cancel");
                c.Resolve<OnBack>().Fire();

                // the first bonfire's fish sped up for its minute's dublon: it is cooked and its process ends
                Open(c, fires[0]);
                Click(Slot(c.Resolve<UIStationBonfirePanel>(), 0), "_speedUp");
                Assert.Equal(9, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal("CookedFish", c.Resolve<StationManager>().FindInstance(fires[0].Uid).StorageOutput.Cells[0].Thing.Uid.Uid);
                Assert.Equal(processes.GetMax() - 1, processes.GetCurrent());
                c.Resolve<OnBack>().Fire();
                Cook(c, fires[processes.GetMax()], processes.GetMax());
                Assert.Equal("CookedFish", c.Resolve<StationManager>().FindInstance(fires[processes.GetMax()].Uid).StorageOutput.Cells[0].Thing.Uid.Uid);
            }
        }

        [Fact]
        public void ASpeedUpWithoutTheDublonsItAsksLeavesTheFishCooking()
        {
            using (new TempDataPath())
            {
                var c = GameScene.Start(0);
                var fire = Build(c, "Bonfire");
                c.ResolveId<IStorage>("backpack").Cells[0].Put(c.Resolve<Items>().Get(new ThingType("Fish")), 1);
                Cook(c, fire, 0);
                GameHost.Run(0.6f);

                Click(Slot(c.Resolve<UIStationBonfirePanel>(), 0), "_speedUp");
                Assert.Equal(0, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal(2, c.Resolve<StationManager>().FindInstance(fire.Uid).Data.Single(d => d.Key == "Cell0").Value); // still cooking
                Assert.Equal(1, c.Resolve<ProcessesManager>().GetCurrent());
            }
        }

        [Fact]
        public void TheWorkbenchUpgradeForDublonsTakesThePriceOfItsLevel()
        {
            using (new TempDataPath())
            {
                var c = GameScene.Start(15);
                var bench = Build(c, "Workbench");
                Open(c, bench);
                Click(c.Resolve<UIStationUpgradablePanel>(), "_upgradeDisabled");
                Click(Object.FindObjectOfType<YesNoPopup>(), "_yesButton");
                Assert.Equal(5, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal(1, c.Resolve<StationManager>().FindInstance(bench.Uid).Data.Single(d => d.Key == "Level").Value);

                // the next level's 20 are more than the player has
                Open(c, bench);
                Click(c.Resolve<UIStationUpgradablePanel>(), "_upgradeDisabled");
                Click(Object.FindObjectOfType<YesNoPopup>(), "_yesButton");
                Assert.Equal(5, c.Resolve<ICurrencyAmount>().Currency);
                Assert.Equal(1, c.Resolve<StationManager>().FindInstance(bench.Uid).Data.Single(d => d.Key == "Level").Value);
            }
        }

        [Fact]
        public void TheRainCatchersWaterTakenWithAFullThirstOpensTheStoragePopupThenDrunkWhenThirstyItRaisesThirst()
        {
            using (new TempDataPath())
            {
                var c = GameScene.Start(10);
                var catcher = Build(c, "RainCatcher");
                c.ResolveId<IStorage>("backpack").Cells[0].Put(c.Resolve<Items>().Get(new ThingType("Thatch")), 1);
                Open(c, catcher);
                var view = c.Resolve<UIStationUpgradablePanel>();
                c.Resolve<UIRecipesUpgradablePanel>().GetComponentsInChildren<UIRecipeUpgradableSlot>(true).Single().OnPointerClick(null);
                Click(Field(view, "_resultDisplay"), "_cook");
                GameHost.Run(0.6f);
                Click(Slot(view, 0), "_speedUp");
                Click(Object.FindObjectOfType<SpeedUpPopup>(), "_dublonsButton");
                Assert.Equal(10, c.Resolve<ICurrencyAmount>().Currency); // the rain catcher's first speed-up is free

                // thirst is full: the water stays and the popup offers the water storage
                Open(c, catcher);
                var thirst = c.Resolve<ICharacteristicManager>().GetCharacteristic("Thirst");
                Assert.Equal(thirst.Max, thirst.Value);
                Click(Slot(view, 0), "_take");
                Assert.True(Object.FindObjectOfType<UIGoToStatusStoragePopup>().gameObject.activeInHierarchy);
                Click(Object.FindObjectOfType<UIGoToStatusStoragePopup>(), "_closeButton");
                c.Resolve<OnBack>().Fire();

                // thirst falls as time passes; the water taken then is drunk
                GameHost.Run(9f);
                var before = thirst.Value;
                Assert.True(before < thirst.Max);
                Open(c, catcher);
                Click(Slot(view, 0), "_take");
                GameHost.Run(0.2f);
                Assert.True(thirst.Value > before);
                Assert.True(c.Resolve<StationManager>().FindInstance(catcher.Uid).StorageOutput.Cells[0].IsEmpty());
            }
        }

        [Fact]
        public void TheCraftingWindowsTabsSwitchBetweenTheRecipeTypesAndBackToRaft()
        {
            using (new TempDataPath())
            {
                var c = GameScene.Start();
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
                c.Resolve<OnBack>().Fire();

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
