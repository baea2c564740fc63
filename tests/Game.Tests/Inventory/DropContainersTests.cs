/*
 * Checks drop containers in two ways. The first test builds item and drop-container databases from
 * JSON without a running game. It checks that a box with no matching model falls back to the first
 * one, and that the container rolls fixed amounts and appends added items. The other tests play to
 * the island and tap HUD markers. An open box shows its panel, and take-all moves its items into
 * the backpack and destroys it. A locked chest keeps its panel open without a lockpick. A far
 * box's marker walks the player to it before opening.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Containers;
using DropContainers01;
using DropContainers01.Models;
using DropContainers01.Resource;
using Host;
using Installers;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using ItemDb = Things.Models.Items;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Inventory
{
    public class DropContainersTests
    {
        [Fact]
        public void AContainerDropsItsRolledItemsItsMainPrizeAndFallsBackToAKnownModel()
        {
            // The objects here are built by hand rather than by starting a game, so the engine is
            // reset first.
            Engine.Reset();
            var items = ScriptableObject.CreateInstance<ItemDb>();
            items.List.Add(new Item {Uid = "Plank", StackSize = 20});
            items.List.Add(new Item {Uid = "Map", StackSize = 1});
            items.List.Add(new Item {Uid = "Rifle", StackSize = 1});
            var db = ScriptableObject.CreateInstance<DropContainers>();
            // Every Min equals its Max and each common and special count is 1. The roll is
            // therefore fixed: one common (Plank 3) and one special (Map 1), in that order.
            JsonUtility.FromJsonOverwrite(@"{""_containers"":[{""Uid"":""Open"",""Name"":"""",""Content"":{""Icon"":""icon_box"",""MinCommon"":1,""MaxCommon"":1,""MinSpecial"":1,""MaxSpecial"":1,
                ""Items"":[{""Name"":""Plank"",""Min"":3,""Max"":3},{""Name"":""Map"",""Min"":1,""Max"":1,""IsSpecial"":true}]}}]}", db);

            // a box of a type with no model of its own, and an uid with none either, gets the first model
            var box = new GameObject("Box").AddComponent<DropContainerComponent>();
            box.Uid = "Barrel";
            box.TypeDropContainers = TypeDropContainers.Main;
            var model = db.Get(box);
            Assert.Equal("Open", model.Uid);

            // The model's Name is empty, and the container comes out named after the box's uid,
            // "Barrel".
            var container = new Container(model.Content.GetEntries(), items, box.Uid, model.Content.Icon, model.Name, box.TypeDropContainers, false);
            Assert.Equal("Barrel", container.Name);
            Assert.Equal(new[] {"Plank:3", "Map:1"}, container.ItemsToDrop.Cells.Select(c => c.Thing.Uid.Uid + ":" + c.Quantity));

            // The added rifle lands in a new third cell after the rolled items.
            container.AddItem(items.Get("Rifle"));
            Assert.Equal(3, container.ItemsToDrop.Cells.Length);
            Assert.Equal("Rifle", container.ItemsToDrop.Cells[2].Thing.Uid.Uid);
        }

        /// <summary>
        /// Unlike the backpack tests' helper, this one skips empty cells and sorts the entries. The
        /// result therefore ignores cell order and storage size, e.g. "Fish:4,Thatch:3".
        /// </summary>
        private static string Cells(IStorage storage) =>
            string.Join(",", storage.Cells.Where(c => c.Thing != null).Select(c => c.Thing.Uid.Uid + ":" + c.Quantity).OrderBy(c => c));

        [Fact]
        public void TheIslandsBoxOpensFromItsMarkerAndTakeAllMovesItsItemsWhileItsChestAsksForALockpick()
        {
            using (new TempDataPath())
            {
                var container = World.WorldTests.PlayToTheIsland();
                var manager = container.Resolve<DropContainerManager>();
                var backpack = container.ResolveId<IStorage>("backpack");
                var drops = Object.FindObjectsOfType<DropContainerComponent>();
                var box = drops.Single(d => d.name == "Box(Clone)"); // island 1.1's (IslandDropData), of the Open type (DropContainers/Box)
                var chest = drops.Single(d => d.name == "Chest(Clone)");
                // The tuple compares both types in one assertion.
                Assert.Equal((TypeDropContainers.Open, TypeDropContainers.Close), (box.TypeDropContainers, chest.TypeDropContainers));

                // the box's HUD marker picks it up (the player lands beside it): the "Open" model's thatch and fish, all taken into the backpack
                World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m.Uid == box.gameObject.GetInstanceID().ToString()));
                var panel = Object.FindObjectOfType<UIDropContainerPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);
                // Thatch 3 and Fish 2 come from the box's rolled contents.
                Assert.Equal("Fish:2,Thatch:3", Cells(manager.Current.ItemsToDrop));
                Assert.Equal("Fish:2", Cells(backpack)); // the first quest's reward
                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                // The box's 2 fish join the 2 already held, giving 4, and its 3 thatch are added.
                Assert.Equal("Fish:4,Thatch:3", Cells(backpack));
                // Unity's overloaded == reports a destroyed object as null, so this checks that
                // the emptied box was destroyed.
                Assert.True(box == null);

                // the closed chest asks for a lockpick, which the player lacks
                World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m.Uid == chest.gameObject.GetInstanceID().ToString()));
                var closed = Object.FindObjectOfType<UIDropContainerClosedPanel>();
                Assert.True(closed.gameObject.activeInHierarchy);
                // Without a lockpick the break button leaves the closed panel open and the chest
                // in place.
                Click(closed, "_onBreakAxe");
                Assert.True(closed.gameObject.activeInHierarchy);
                Assert.False(chest == null);
            }
        }

        [Fact]
        public void AFarBoxsMarkerWalksThePlayerUpToItAndOpensIt()
        {
            using (new TempDataPath())
            {
                World.WorldTests.PlayToTheIsland();
                var player = Object.FindObjectOfType<Movement>().transform;
                var box = Object.FindObjectsOfType<DropContainerComponent>().Single(d => d.name == "Box(Clone)").transform;

                // the HUD's move stick pushed forward for a second takes the player some metres away from the box
                var stick = Object.FindObjectOfType<UIHudControlsPanel>().MoveTouchpad;
                // The pointer goes down at zero and drags 100 units up, holding the stick forward
                // until it is released after one second.
                stick.OnPointerDown(new PointerEventData(null) { position = Vector2.zero });
                stick.OnDrag(new PointerEventData(null) { position = new Vector2(0f, 100f) });
                GameHost.Run(1f);
                stick.OnPointerUp(new PointerEventData(null));
                // Flat distance is used, so height differences between player and box do not
                // count.
                Assert.InRange(Flat(box.position - player.position), 2.5f, 5f);

                // its marker walks him back to within 1.5 m, then opens it
                World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m.Uid == box.gameObject.GetInstanceID().ToString()));
                // Right after the tap no panel exists yet; it opens only once the walk has brought
                // him close.
                Assert.Null(Object.FindObjectOfType<UIDropContainerPanel>());
                GameHost.Run(1.5f);
                Assert.True(Object.FindObjectOfType<UIDropContainerPanel>().gameObject.activeInHierarchy);
                // After 1.5 s the panel is open and he stands between 1 and 1.5 m from the box.
                Assert.InRange(Flat(box.position - player.position), 1f, 1.5f);
            }
        }

        /// <summary>
        /// Drops the vertical axis: (3, 2, 4) gives a length of 5.
        /// </summary>
        private static float Flat(Vector3 v) => new Vector2(v.x, v.z).magnitude;
    }
}
