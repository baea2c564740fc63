using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DropContainers01;
using DropContainers01.Models;
using DropContainers01.Resource;
using Survival.Models;
using Things.Models;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ItemDb = Things.Models.Items;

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
    }
}
