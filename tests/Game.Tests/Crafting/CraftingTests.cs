using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Acme.Analytics;
using Acme.Gui.Signals;
using Analytics;
using Construct;
using Construct.Controllers;
using Construct.Model;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Host;
using Manufactures;
using Survival.Components;
using Survival.Controllers;
using Survival.Controllers.Windows.NeedMore;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Survival.Activities;
using Survival.Drawers;
using Construct.Replace.View;
using Survival.Widgets.UI.Controll;
using InteractableInterface.StandartView;
using Survival.Views.UIView;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using ItemDb = Things.Models.Items;

namespace Game.Tests.Crafting
{
    public class CraftingTests
    {
        private static ItemDb Db()
        {
            var items = ScriptableObject.CreateInstance<ItemDb>();
            items.List.Add(new Item {Uid = "Log", StackSize = 10});
            items.List.Add(new Item {Uid = "Rope", StackSize = 10});
            items.List.Add(new Item {Uid = "Spear", StackSize = 1});
            items.List.Add(new Item {Uid = "Fish", StackSize = 10});
            items.List.Add(new Item {Uid = "CookedFish", StackSize = 2});
            return items;
        }

        private static Ingredient Of(string uid, int amount, ItemDb db = null)
        {
            return new Ingredient {Thing = new ThingType(uid), Amount = amount, Item = db?.Get(new ThingType(uid))};
        }


        private static UISimpleButton Button(object view, string button) => (UISimpleButton)Field(view, button);

        private static void Click(object view, string button) => Button(view, button).OnPointerClick(null);

        // As a player: the HUD's crafting button, the recipe's slot, its study, then its craft once the study's time (1 s in the data) has run on the clock.
        internal static void Craft(string recipe)
        {
            Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_craftingButton");
            GameHost.Run(0.3f);
            Object.FindObjectsOfType<UICraftRecipeStudiedSlot>().SingleOrDefault(s => s.GetComponent<InteractableComponent>().ComponentUid == recipe)?.OnPointerClick(null);
            GameHost.Run(0.3f);
            var info = Object.FindObjectOfType<UICraftStudiedInfoPanel>();
            if (info == null) return; // a need's alert that showed meanwhile hid the window (CraftAndPlace closes it and tries again)
            Click(info, "_study");
            Thread.Sleep(1000);
            GameHost.Run(1.1f);
            Click(info, "_craft");
            GameHost.Run(0.3f);
        }

        // As a player with a crafted construction in hand, once the game has turned him to a free place: a touch of the look pad
        // (looking just past the place's edge), then the build.
        internal static void Place()
        {
            GameHost.Run(1.1f);
            Player.PlayerTests.CloseAlerts(); // a need's alert hides the HUD; its close resets the build (ThirstHungerAlertManager.OnClose)
            var look = Object.FindObjectOfType<UITouchpad>();
            if (look == null) return;
            look.OnDrag(new PointerEventData(null) { delta = Vector2.up });
            Engine.Frame();
            // where the place that the game turned him to does not show (its build tick; from his height a station before it can hide it), he looks nearer till one does
            var activities = Shop.ShopTests.Scene.Resolve<ActivityController>();
            for (var end = Time.time + 3f; activities.GetActiveIcons()[0] != "function_icon_01" && Time.time < end; Engine.Frame())
            {
                if (Time.time > end - 2f) look.OnDrag(new PointerEventData(null) { delta = Vector2.down * 5f });
            }
            look.OnEndDrag(null);
            Build();
        }

        // Once the first action button shows the build tick, the replace panel's build button, which presses that action button; again
        // while nothing is built, or the taken construction not moved (a barrel that floats under the raft where he looks takes the button while it passes, the press too).
        internal static void Build(System.Func<bool> built = null)
        {
            var activities = Shop.ShopTests.Scene.Resolve<ActivityController>();
            var count = Object.FindObjectsOfType<ConstructionInstance>().Length;
            built = built ?? (() => Object.FindObjectsOfType<ConstructionInstance>().Length != count);
            for (var press = 0; press < 5 && !built(); press++)
            {
                for (var end = Time.time + 10f; activities.GetActiveIcons()[0] != "function_icon_01" && Time.time < end;)
                {
                    Engine.Frame();
                }
                Player.PlayerTests.CloseAlerts(); // a need's alert hides the HUD; its close resets the build (ThirstHungerAlertManager.OnClose)
                var panel = Object.FindObjectOfType<ReplacePanel>();
                if (panel == null) return;
                Click(panel, "_replace");
                GameHost.Run(1f);
            }
        }

        [Fact]
        public void TheCraftingWindowStudiesARecipeThenCraftsItWithTheHookedThatchIntoTheBelt()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var belt = c.ResolveId<IStorage>("belt");
                Inventory.PickupsTests.HookABarrel();

                // the HUD's crafting button, the Clothes tab, the pants' slot
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_craftingButton");
                GameHost.Run(0.3f);
                var tabs = Field<Array>(Field(Object.FindObjectOfType<UICraftRecipesStudiedPanel>(), "_switchGroup"), "_tabs").Cast<UITabSwitchGroup.Tab>();
                tabs.Single(t => t.Type == "Clothes").Button.OnPointerClick(null);
                Object.FindObjectsOfType<UICraftRecipeStudiedSlot>().Single(s => s.GetComponent<InteractableComponent>().ComponentUid == "ThatchPants").OnPointerClick(null);
                GameHost.Run(0.3f);
                var info = Object.FindObjectOfType<UICraftStudiedInfoPanel>();
                Assert.True(Button(info, "_study").gameObject.activeSelf);
                Click(info, "_study");
                Assert.False(Button(info, "_craft").gameObject.activeSelf);
                Assert.Contains("ThatchPants", c.Resolve<PlayerManager>().GetPlayerJson().RecipeUids);

                Thread.Sleep(1000); // the study's time (1 s in the data) runs on the clock
                GameHost.Run(1.1f);
                Assert.True(Button(info, "_craft").gameObject.activeSelf);
                Click(info, "_craft");
                Assert.Equal(0, c.Resolve<StackContainer>().Count(new ThingType("Thatch")));
                Assert.Equal(1, belt.Cells.Count(cell => !cell.IsEmpty() && cell.Thing.Uid == new ThingType("ThatchPants")));
            }
        }

        // As a player: barrels hooked for the thatch (two a barrel, and a fish), then the station crafted and placed on the raft
        // (again if a need's alert cut the build off: its thatch is spent only when it is placed).
        internal static UIStationComponent CraftAndPlace(string station, int barrels = 1)
        {
            for (var i = 0; i < barrels; i++)
            {
                Inventory.PickupsTests.HookABarrel();
            }

            var built = Object.FindObjectsOfType<UIStationComponent>();
            for (var i = 0; i < 3 && Object.FindObjectsOfType<UIStationComponent>().Length == built.Length; i++)
            {
                Player.PlayerTests.CloseAlerts();
                if (Object.FindObjectOfType<UIBackpackView>() != null || Object.FindObjectOfType<UICraftingView>() != null) Close(); // a station's window that a press of the build opened on one he looked at, or the crafting window that a cancelled build opens again
                GameHost.Run(0.3f); // the HUD shows again once the alert has closed
                Craft(station);
                Place();
            }
            return Object.FindObjectsOfType<UIStationComponent>().Single(s => s.Station == station && !built.Contains(s));
        }

        // As a player: the HUD's backpack button, the thing dragged from the belt onto an empty cell of the backpack (which the stations' windows show), and back.
        internal static IStorage ToBackpack(DiContainer c, string thing)
        {
            var belt = c.ResolveId<IStorage>("belt");
            var backpack = c.ResolveId<IStorage>("backpack");
            for (var i = 0; i < 3 && Object.FindObjectOfType<UIInventoryInfoPanelNEW>() == null; i++)
            {
                Player.PlayerTests.CloseAlerts(); // a need's alert that shows meanwhile hides the HUD and the window (one closed, the one under it shows)
                GameHost.Run(0.3f);
                var hud = Object.FindObjectOfType<UIHudControlsPanel>();
                if (hud != null) Click(hud, "_backpackButton");
                GameHost.Run(0.3f);
            }
            UiActions.Drag(BeltCells()[Array.FindIndex(belt.Cells, cell => cell.Thing?.Uid.Uid == thing)],
                UiActions.Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory")[Array.FindIndex(backpack.Cells, cell => cell.IsEmpty())]);
            Close();
            return backpack;
        }

        private static System.Collections.Generic.List<UIDragItemCell> BeltCells() => UiActions.Display(Object.FindObjectOfType<UIInventoryInfoPanelNEW>(), "_itemsLeft");

        // As a player drops a backpack cell of the open station window's inventory on its input.
        internal static void DropOnInput(IStorage backpack, string thing)
        {
            UiActions.Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory")[Array.FindIndex(backpack.Cells, cell => cell.Thing?.Uid.Uid == thing)].OnPointerDown(new PointerEventData(null));
            ((ItemDropZone)Field(Object.FindObjectOfType<UIStationBonfirePanel>(), "_dropZone")).OnDrop(null);
        }

        // A tap on the screen where the main camera shows the station (UIGameWorldRaycast).
        internal static void Open(UIStationComponent station)
        {
            Enemies.EnemiesTests.Tap(station.GetComponent<Collider>().bounds.center);
            GameHost.Run(0.3f);
        }

        // The open window's close button.
        internal static void Close()
        {
            var window = (Component)Object.FindObjectOfType<UIBackpackView>() ?? Object.FindObjectOfType<UICraftingView>();
            Click(window, "_close");
            GameHost.Run(0.3f);
        }

        [Fact]
        public void ACraftedAxeMovedOntoTheFirstBeltCellIsDrawnInTheArmsByTheActionButton()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var belt = c.ResolveId<IStorage>("belt");
                Inventory.PickupsTests.HookABarrel();
                Craft("Axe");
                Close();
                var axe = Array.FindIndex(belt.Cells, cell => cell.Thing?.Uid.Uid == "Axe");
                Assert.True(axe > 0);

                // the backpack window's belt: the axe dragged onto the first cell, which the action button serves
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_backpackButton");
                GameHost.Run(0.3f);
                UiActions.Drag(BeltCells()[axe], BeltCells()[0]);
                Close();
                Assert.Equal("Axe", c.Resolve<ActivityController>().GetActiveIcons()[0]);

                var button = Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[0];
                button.OnPointerDown(new PointerEventData(null));
                button.OnPointerUp(new PointerEventData(null));
                GameHost.Run(0.5f);
                var arms = Object.FindObjectOfType<ArmsDrawer>();
                Assert.True(arms.IsDrawing && arms.Current.activeSelf);
                Assert.True(belt.Cells[0].Selected);
            }
        }

        [Fact]
        public void ACraftedBonfireCooksTheFishDroppedOnItIntoAResultSlotThatItsTakeButtonEmpties()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var bonfire = CraftAndPlace("Bonfire");
                var backpack = ToBackpack(c, "Fish");
                Open(bonfire);
                var view = c.Resolve<UIStationBonfirePanel>();
                Assert.True(view.gameObject.activeInHierarchy);

                // the fish tapped in the window's inventory, dropped on the input and cooked into the first slot
                DropOnInput(backpack, "Fish");
                Click(Field(view, "_resultDisplay"), "_cook");
                var fire = c.Resolve<StationManager>().FindInstance(bonfire.Uid);
                Assert.True(fire.StorageInput.Cells[0].IsEmpty());
                Assert.Equal("CookedFish", fire.StorageOutput.Cells[0].Thing.Uid.Uid);
                Assert.False(Button(Slot(view), "_take").gameObject.activeSelf);

                Thread.Sleep(1000); // the cooking's time (1 s in the data) runs on the clock
                GameHost.Run(0.2f);
                Click(Slot(view), "_take");
                Assert.Equal(1, c.Resolve<StackContainer>().Count(new ThingType("CookedFish")));
                Assert.True(fire.StorageOutput.Cells[0].IsEmpty());
            }
        }

        [Fact]
        public void ACraftedWorkbenchMakesItsRecipeAndOneMadeLetsItBeUpgraded()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var stack = c.Resolve<StackContainer>();
                var thatch = new ThingType("Thatch");
                var workbench = CraftAndPlace("Workbench", 4); // 8 thatch: 2 for the workbench, 3 for its recipe, 2 for its upgrade
                ToBackpack(c, "Thatch"); // the workbench takes its ingredients from the backpack
                Open(workbench);
                var view = c.Resolve<UIStationUpgradablePanel>();

                c.Resolve<UIRecipesUpgradablePanel>().GetComponentsInChildren<UIRecipeUpgradableSlot>(true).Single().OnPointerClick(null);
                Click(Field(view, "_resultDisplay"), "_cook");
                var bench = c.Resolve<StationManager>().FindInstance(workbench.Uid);
                Assert.Equal("ThatchShirt", bench.StorageOutput.Cells[0].Thing.Uid.Uid);
                Assert.Equal(3, stack.Count(thatch));

                // one made fills the level's progress, so it is upgraded with its ingredients
                Click(view, "_upgradeEnabled");
                GameHost.Run(0.3f);
                Click(c.Resolve<UIUpgradeStationPanel>(), "_upgrade");
                GameHost.Run(0.3f);
                Assert.Equal(1, bench.Data.Single(d => d.Key == "Level").Value);
                Assert.Equal(1, stack.Count(thatch));
                Assert.True(view.gameObject.activeInHierarchy);

                Thread.Sleep(1000); // the recipe's time (1 s in the data) runs on the clock
                GameHost.Run(0.2f);
                Click(Slot(view), "_take");
                Assert.Equal(1, stack.Count(new ThingType("ThatchShirt")));
            }
        }

        [Fact]
        public void ACraftedSmokehouseTakesTheRecipeChosenFromItsListAndSmokesTheFishTappedOntoItsInput()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var smokehouse = CraftAndPlace("Smokehouse");
                var backpack = ToBackpack(c, "Fish");
                Open(smokehouse);
                var manufacture = c.Resolve<UIManufacturePanel>();
                Assert.True(manufacture.gameObject.activeInHierarchy);

                Click(manufacture, "_reciepts");
                ((Component)Field(manufacture, "_gridReciepts")).GetComponentInChildren<UIRecipieCell>().OnPointerClick(null);
                Assert.Equal("CookedFish", c.Resolve<StationManager>().FindInstance(smokehouse.Uid).Manufacture.Recipe.Result[0].Thing.Uid);

                // the fish tapped in the window's inventory, then the input: smoked once its time (1 s in the data) has run on the clock, and collected
                UiActions.Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory")[Array.FindIndex(backpack.Cells, cell => cell.Thing?.Uid.Uid == "Fish")].OnPointerDown(new PointerEventData(null));
                ((Component)Field(manufacture, "_gridInput")).GetComponentInChildren<UIDragItemCell>().OnPointerDown(new PointerEventData(null));
                Assert.Equal(0, c.Resolve<StackContainer>().Count(new ThingType("Fish")));
                Thread.Sleep(1000);
                GameHost.Run(1.1f);
                Click(manufacture, "_advertise");
                Assert.Equal(1, c.Resolve<StackContainer>().Count(new ThingType("CookedFish")));
            }
        }

        private static object Slot(UIStationBonfirePanel view) => ((Array)Field(Field(view, "_progressDisplay"), "_slots")).GetValue(0);

        private static T Field<T>(object target, string name) => (T)Field(target, name);

        private static object Field(object target, string name)
        {
            var type = target.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }

            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void AStationCooksWhatItsInputHoldsIntoItsResultSlotsAsItsTimePassesAndStopsWhenTheyAreFull()
        {
            var db = Db();
            var input = new Cell();
            input.Put(db.Get(new ThingType("Fish")), 3);
            var output = new Cell();
            var crafted = 0;
            var bonfire = new Manufacture("Bonfire", new AnalyticsManager(new AnalyticsController()), (uid, n) => crafted += n)
            {
                Input = new[] {input},
                Output = new[] {output},
                Progress = new LongEntry {Key = "Progress"},
                Recipe = new StationRecipe {Duration = 10, Consume = new[] {Of("Fish", 1, db)}, Result = new[] {Of("CookedFish", 1, db)}}
            };

            Assert.True(bonfire.RecipeIsActual());
            Assert.Equal(2, bonfire.CalculateSteps());
            bonfire.Execute(5);
            Assert.Equal(5, bonfire.Progress.Value);
            Assert.True(output.IsEmpty());

            bonfire.Execute(30);
            Assert.Equal(1, input.Quantity);
            Assert.Equal("CookedFish", output.Thing.Uid.Uid);
            Assert.Equal(2, output.Quantity);
            Assert.Equal(2, crafted);
            Assert.Equal(0, bonfire.Progress.Value);

            Assert.Equal(-1, bonfire.CalculateSteps());
            Assert.Equal(100, bonfire.Execute(100));
            Assert.Equal(1, input.Quantity);
            Assert.Equal(2, output.Quantity);
        }
    }
}
