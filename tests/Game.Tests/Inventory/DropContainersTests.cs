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
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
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
            Engine.Reset();
            var items = ScriptableObject.CreateInstance<ItemDb>();
            items.List.Add(new Item {Uid = "Plank", StackSize = 20});
            items.List.Add(new Item {Uid = "Map", StackSize = 1});
            items.List.Add(new Item {Uid = "Rifle", StackSize = 1});
            var open = new DropContainerModel
            {
                Uid = "Open", Name = "",
                Content = new DropContainerModel.Container
                {
                    Icon = "icon_box", MinCommon = 1, MaxCommon = 1, MinSpecial = 1, MaxSpecial = 1,
                    Items = new List<ItemEntry>
                    {
                        new ItemEntry {Name = "Plank", Min = 3, Max = 3},
                        new ItemEntry {Name = "Map", Min = 1, Max = 1, IsSpecial = true},
                    }
                }
            };
            var db = ScriptableObject.CreateInstance<DropContainers>();
            typeof(DropContainers).GetField("_containers", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(db, new List<DropContainerModel> {open});

            // a box of a type with no model of its own, and an uid with none either, gets the first model
            var box = new GameObject("Box").AddComponent<DropContainerComponent>();
            box.Uid = "Barrel";
            box.TypeDropContainers = TypeDropContainers.Main;
            var model = db.Get(box);
            Assert.Same(open, model);

            var container = new Container(model.Content.GetEntries(), items, box.Uid, model.Content.Icon, model.Name, box.TypeDropContainers, false);
            Assert.Equal("Barrel", container.Name);
            Assert.Equal(new[] {"Plank:3", "Map:1"}, container.ItemsToDrop.Cells.Select(c => c.Thing.Uid.Uid + ":" + c.Quantity));

            container.AddItem(items.Get("Rifle"));
            Assert.Equal(3, container.ItemsToDrop.Cells.Length);
            Assert.Equal("Rifle", container.ItemsToDrop.Cells[2].Thing.Uid.Uid);
        }

        private static string Cells(IStorage storage) =>
            string.Join(",", storage.Cells.Where(c => c.Thing != null).Select(c => c.Thing.Uid.Uid + ":" + c.Quantity).OrderBy(c => c));

        [Fact]
        public void ABoxPickedUpOpensInTheBackpackAndTakeAllMovesItsItemsAChestBrokenWithALockpickOpensToo()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var manager = container.Resolve<DropContainerManager>();
                var belt = container.ResolveId<IStorage>("belt");
                var backpack = container.ResolveId<IStorage>("backpack");
                var player = Object.FindObjectOfType<Movement>().transform.position;

                // a box on the raft beside the player, registered as the island spawner does, then picked up
                var box = new GameObject("Box").AddComponent<DropContainerComponent>();
                box.Uid = "Box";
                box.TypeDropContainers = TypeDropContainers.Open;
                box.tag = "DropContainer";
                box.transform.position = player;
                manager.CreateContainer(box);
                container.Resolve<OnPickupDropContainer>().Fire(box);
                GameHost.Run(0.1f);
                var panel = Object.FindObjectOfType<UIDropContainerPanel>();
                Assert.True(panel.gameObject.activeInHierarchy);
                Assert.Equal("Fish:2,Thatch:3", Cells(manager.Current.ItemsToDrop));

                Click(panel, "_onTakeAll");
                GameHost.Run(0.1f);
                Assert.Equal("Fish:2,Thatch:3", Cells(backpack));
                Assert.True(box == null);

                // a closed chest asks for a lockpick, which is spent to break it open
                var chest = new GameObject("Chest").AddComponent<DropContainerComponent>();
                chest.Uid = "Chest";
                chest.TypeDropContainers = TypeDropContainers.Close;
                chest.transform.position = player;
                manager.CreateContainer(chest);
                container.Resolve<OnPickupDropContainer>().Fire(chest);
                GameHost.Run(0.1f);
                var closed = Object.FindObjectOfType<UIDropContainerClosedPanel>();
                Assert.True(closed.gameObject.activeInHierarchy);
                Click(closed, "_onBreakAxe");
                Assert.True(closed.gameObject.activeInHierarchy);

                container.Resolve<AddItem>().Fire("Lockpick", 1);
                Click(closed, "_onBreakAxe");
                GameHost.Run(0.1f);
                Assert.False(closed.gameObject.activeInHierarchy);
                Assert.True(panel.gameObject.activeInHierarchy);
                Assert.Equal("Hook:1", Cells(manager.Current.ItemsToDrop));
                Assert.DoesNotContain("Lockpick", Cells(belt));
            }
        }
    }
}
