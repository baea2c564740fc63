using System;
using System.Linq;
using Containers;
using Containers.Controllers;
using DefaultNamespace.Survival.Days;
using Host;
using Survival.Activities;
using Survival.Islands.ResOnIsland;
using Survival.Islands.ResOnIsland.Model;
using Survival.Views;
using Survival.Views.EventsMessage;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Zenject;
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
                // The game starts from the Map scene. It runs 0.5 s so the main screen is up
                // before Play is clicked.
                GameHost.Start("Map");
                GameHost.Run(0.5f);
                UiActions.Click(Object.FindObjectOfType<MainScreen.MainScreenWindow2>(), "_playButton");
                GameHost.Run(30f);
                var player = Object.FindObjectOfType<Movement>();
                Assert.True(player.Grounded);
                Assert.False(player.IsSwimming());
                // Vector3 equality here is exact, so even a small drift on the raft fails the
                // test.
                Assert.Equal(new Vector3(0f, 0.5f, 0f), player.Position); // on the start raft's foundation at the origin, 1.2 m tall on the raft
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
                // 601 s is one second past the 600 s day, so the counter has surely ticked.
                GameHost.Run(601f);
                Assert.Equal("2", Days());

                // Starting the game again reloads it, so a 2 shown now proves the count was saved.
                Quests.QuestsTests.StartGame();
                Assert.Equal("2", Days());
            }
        }

        [Fact]
        public void ACraftedBowShootsAnArrowFromTheBackpack()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var belt = c.ResolveId<IStorage>("belt");
                Inventory.PickupsTests.HookABarrel();
                Inventory.PickupsTests.HookABarrel();
                // The two hooked barrels supply the thatch for the bow.
                Crafting.CraftingTests.Craft("Bow"); // 2 thatch
                Crafting.CraftingTests.Close();
                Crafting.CraftingTests.Craft("Arrow"); // an arrow for each thatch left
                Crafting.CraftingTests.Close();
                var backpack = Crafting.CraftingTests.ToBackpack(c, "Arrow");
                // This is a local function, so it recounts the backpack's arrows on every call.
                int Arrows() => backpack.Cells.Where(cell => cell.Thing?.Uid.Uid == "Arrow").Sum(cell => cell.Quantity);
                var arrows = Arrows();
                Assert.True(arrows > 0);

                // the bow's cell in the backpack window shows its damage (data/Settings/WeaponModels), and its action button shoots the arrow that its model names
                var bow = Array.FindIndex(belt.Cells, cell => cell.Thing?.Uid.Uid == "Bow");
                Assert.Equal("25", UiActions.Field<UnityEngine.UI.Text>(UiActions.Display(Object.FindObjectOfType<Survival.Views.Panels.UIInventoryInfoPanelNEW>(true), "_itemsLeft")[bow], "_label").text);
                var button = UiActions.Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[bow];
                button.OnPointerDown(new PointerEventData(null));
                button.OnPointerUp(new PointerEventData(null));
                GameHost.Run(1f);
                // One shot uses exactly one arrow.
                Assert.Equal(arrows - 1, Arrows());
                Assert.Equal(1, GameObject.Find("Ammo").transform.childCount); // LongrangeShooter's flying arrows
            }
        }

        [Fact]
        public void TheAxeAndThePickaxeCraftedInTheCraftingWindowGatherIsland11sTreeAndStoneFromTheHudsActionButton()
        {
            using (new TempDataPath())
            {
                // on island 1.1 the hooked barrels' thatch makes an axe and a pickaxe in the crafting window
                var c = World.WorldTests.PlayToTheIsland();
                Crafting.CraftingTests.Craft("Axe");
                Crafting.CraftingTests.Close();
                Crafting.CraftingTests.Craft("Pickaxe");
                Crafting.CraftingTests.Close();

                // the tree's marker walks him up to it and presses the action button, the axe's once he faces the tree; a second press
                // gives its wood (two hits, ResOnIslandData). The stone's marker walks him up and hits once (no ThingUse names the
                // pickaxe, so it asks for none); the action button, the pickaxe's, gives the second hit and the stone
                Gather(c, ResType.Tree, "Axe", "Wood");
                Gather(c, ResType.Stone, "Pickaxe", "Stone");
            }
        }

        // As a player fishes: the look pad turned to the open sea on his left, off the raft, where the rod's line lands.
        internal static void FaceTheSea()
        {
            // The target is a point 10 m to his left, off the raft.
            var sea = Camera.main.transform.position + Vector3.left * 10f;
            Enemies.EnemiesTests.TurnTo(sea, () => Vector3.Angle(Camera.main.transform.forward, sea - Camera.main.transform.position) < 5f);
        }

        [Fact]
        public void TheRodsCatchIsToldOnTheHudUntilItsTimeRunsOut()
        {
            using (new TempDataPath())
            {
                // the hooked barrels' thatch makes a fishing rod, cast from its belt cell's action button; a fish bites once the bobber
                // has shrunk (3 s), and the HUD's event messages say so
                var c = Quests.QuestsTests.StartGame();
                Inventory.PickupsTests.HookABarrel();
                Inventory.PickupsTests.HookABarrel();
                Crafting.CraftingTests.Craft("FishingRod");
                Crafting.CraftingTests.Close();
                var belt = c.ResolveId<IStorage>("belt");
                var rod = UiActions.Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[Array.FindIndex(belt.Cells, cell => cell.Thing?.Uid.Uid == "FishingRod")];
                FaceTheSea();
                rod.OnPointerDown(new PointerEventData(null));
                rod.OnPointerUp(new PointerEventData(null));
                // 5 s is more than the 3 s bite time.
                GameHost.Run(5f);
                var view = Object.FindObjectOfType<EventsMessageView>();
                var text = UiActions.Field<Text>(view, "_text1");
                var group = UiActions.Field<CanvasGroup>(view, "_canvasGroup");
                Assert.True(view.gameObject.activeInHierarchy);
                Assert.Equal(("You caught a fish!", true, 1f), (text.text, text.enabled, group.alpha));

                // the fish pulled out, the message stays until its time (8 s) has run, then fades out
                rod.OnPointerDown(new PointerEventData(null));
                rod.OnPointerUp(new PointerEventData(null));
                GameHost.Run(1f);
                // The message still shows fully 1 s after the fish is pulled out.
                Assert.Equal(1f, group.alpha);
                GameHost.Run(7f);
                // 1 + 7 = 8 s, the message's time, after which it has faded to 0.
                Assert.Equal(0f, group.alpha);
            }
        }

        private static void Gather(DiContainer c, ResType type, string tool, string drop)
        {
            var res = Object.FindObjectsOfType<ResOnIslandComponentMarker>().Single(r => r.Type == type);
            // A marker's Uid is the instance id of the resource object as a string.
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m.Uid == res.gameObject.GetInstanceID().ToString()));
            GameHost.Run(5f);
            var stack = c.Resolve<StackContainer>();
            // Walking up and the marker's one hit give nothing yet.
            Assert.Equal(0, stack.Count(new ThingType(drop)));
            // where the walk ends right against it, his sight starts inside it (a ray from the camera's near plane): he steps back till the tool shows
            var panel = Object.FindObjectOfType<UIHudControlsPanel>();
            // For up to 2 s he drags down on the move pad, which steps him backwards, until the
            // first active icon is the tool.
            for (var end = Time.time + 2f; c.Resolve<ActivityController>().GetActiveIcons()[0] != tool && Time.time < end; Engine.Frame())
            {
                panel.MoveTouchpad.OnPointerDown(new PointerEventData(null));
                panel.MoveTouchpad.OnDrag(new PointerEventData(null) { position = Vector2.down * 100f });
            }
            // The pad is released before pressing, so he stands still while swinging.
            panel.MoveTouchpad.OnPointerUp(new PointerEventData(null));
            Assert.Equal(tool, c.Resolve<ActivityController>().GetActiveIcons()[0]);
            var button = UiActions.Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[0];
            // where nothing follows a press (a swing that did not reach), he presses again
            for (var press = 0; press < 3 && stack.Count(new ThingType(drop)) == 0; press++)
            {
                button.OnPointerDown(new PointerEventData(null));
                button.OnPointerUp(new PointerEventData(null));
                GameHost.Run(1f);
            }
            Assert.Equal(2, stack.Count(new ThingType(drop)));
        }

        /// <summary>
        /// The true argument also finds the view while it is inactive.
        /// </summary>
        private static string Days() => UiActions.Field<UnityEngine.UI.Text>(Object.FindObjectOfType<DaysView>(true), "_amountDays").text;
    }
}
