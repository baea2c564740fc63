/*
 * Unit-tests ContainersFactory against a five-item database. The tests cover stacking and
 * overflow, refused removals, and a super stack spanning backpack and belt. They also check
 * consuming water into a bottle and a save/load round trip. The factory keeps one container per
 * settings Uid, and At fetches it anew each time. Puts made through a stack or cell view therefore
 * show up there.
 */
using Containers.Controllers;
using Containers.Models;
using Save.Models;
using Survival.Windows;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Xunit;
using ItemDb = Things.Models.Items;

// Not Game.Tests.Items: a namespace of that name would hide the game's Items type from every Game.Tests.* namespace.
namespace Game.Tests.Inventory
{
    public class ContainersTests
    {
        /// <summary>
        /// Only the backpack is resizable, which ResizeBackpack relies on.
        /// </summary>
        private static readonly Storage.Settings Backpack = new Storage.Settings {Uid = "Backpack", Size = 3, Resizable = true};
        private static readonly Storage.Settings Belt = new Storage.Settings {Uid = "Belt", Size = 2};

        /// <summary>
        /// The Axe has durability but no StackSize. Consuming Water replaces it with a Bottle.
        /// </summary>
        private static ItemDb Db()
        {
            var items = ScriptableObject.CreateInstance<ItemDb>();
            items.List.Add(new Item {Uid = "Plank", StackSize = 20});
            items.List.Add(new Item {Uid = "Rope", StackSize = 10});
            items.List.Add(new Item {Uid = "Axe", Use = ThingUse.Axe, Durability = 50});
            items.List.Add(new Item {Uid = "Water", Kind = ThingClass.Water, StackSize = 5, OnConsume = new Item.Consume {Replacement = "Bottle"}});
            items.List.Add(new Item {Uid = "Bottle", StackSize = 5});
            return items;
        }

        /// <summary>
        /// Renders one cell as "Uid:Quantity", or "-" when empty, read from the factory's current
        /// container for those settings.
        /// </summary>
        private static string At(ContainersFactory factory, Storage.Settings settings, int index)
        {
            var cell = factory.Container(settings).Cells[index];
            return cell.Thing == null ? "-" : cell.Thing.Uid.Uid + ":" + cell.Quantity;
        }

        [Fact]
        public void AStackFillsToItsSizeAndGoesOnInTheNextCell()
        {
            var factory = new ContainersFactory(Db());
            var backpack = factory.Stack(Backpack);

            // 25 planks with a stack size of 20 fill cell 0 and put 5 in cell 1; nothing is
            // returned.
            Assert.Equal(0, backpack.Put("Plank", 25));
            Assert.Equal("Plank:20", At(factory, Backpack, 0));
            Assert.Equal("Plank:5", At(factory, Backpack, 1));

            // 15 more fit, since cell 1 has 15 free and cell 2 has 20, 35 in all; 36 do not.
            Assert.True(backpack.IsEnoughSpace("Plank", 15));
            Assert.False(backpack.IsEnoughSpace("Plank", 36));
            // Only cell 2 is free and rope stacks to 10, so 10 of 12 go in and 2 are returned.
            Assert.Equal(2, backpack.Put("Rope", 12));
            Assert.Equal("Rope:10", At(factory, Backpack, 2));
            Assert.False(backpack.IsEnoughSpace("Rope", 1));
            // 15 planks top cell 1 up from 5 to 20.
            Assert.Equal(0, backpack.Put("Plank", 15));
            Assert.Equal("Plank:20", At(factory, Backpack, 1));
        }

        [Fact]
        public void RemovingMoreThanIsHeldIsRefusedAndChangesNothing()
        {
            var factory = new ContainersFactory(Db());
            var backpack = factory.Stack(Backpack);
            backpack.Put("Plank", 25);
            var fired = 0;
            backpack.Listen(() => fired++);

            // A removal larger than the amount held, or of an item not held, returns false,
            // changes no cell and fires no listener.
            Assert.False(backpack.Remove("Plank", 26));
            Assert.False(backpack.Remove("Rope"));
            Assert.Equal(25, backpack.Count("Plank"));
            Assert.Equal("Plank:20", At(factory, Backpack, 0));
            Assert.Equal(0, fired);

            // 22 planks come first from cell 0 (20) and then from cell 1 (2), leaving cell 0 empty
            // and 3 in cell 1. The listener fires once for the whole removal.
            Assert.True(backpack.Remove("Plank", 22));
            Assert.Equal(3, backpack.Count("Plank"));
            Assert.Equal("-", At(factory, Backpack, 0));
            Assert.Equal("Plank:3", At(factory, Backpack, 1));
            Assert.Equal(1, fired);
        }

        [Fact]
        public void ASuperStackOverBackpackAndBeltCountsBothAndFollowsTheBackpacksSize()
        {
            var factory = new ContainersFactory(Db());
            // Belt cells are filled by index.
            factory.Cell(Belt).Put(0, "Axe", 1);
            factory.Cell(Belt).Put(1, "Plank", 7);
            factory.Stack(Backpack).Put("Plank", 5);
            var inventory = factory.SuperStack(Backpack, Belt);

            // 7 planks on the belt plus 5 in the backpack give 12.
            Assert.Equal(12, inventory.Count("Plank"));
            Assert.True(inventory.ContainsThingUse(ThingUse.Axe));
            Assert.False(factory.Stack(Backpack).Contains("Axe"));

            // Removing 10 takes the backpack's 5 first, then 5 of the belt's 7, leaving Plank:2 on
            // the belt.
            Assert.True(inventory.Remove("Plank", 10));
            Assert.Equal("-", At(factory, Backpack, 0));
            Assert.Equal("Plank:2", At(factory, Belt, 1));

            // The super stack follows the resize: 5 backpack cells plus 2 belt cells make 7.
            factory.ResizeBackpack(5);
            Assert.Equal(7, inventory.Storage.Cells.Length);
            // 45 rope at 10 per stack fill four of the five backpack cells and put 5 in the last;
            // none goes to the belt.
            Assert.Equal(0, inventory.Put("Rope", 45));
            Assert.Equal(45, factory.Stack(Backpack).Count("Rope"));
        }

        [Fact]
        public void DrinkingLeavesTheBottleAndTheInventoryComesBackFromTheSave()
        {
            var items = Db();
            var factory = new ContainersFactory(items);
            var belt = factory.Cell(Belt);
            belt.Put(0, "Water", 2);
            belt.Put(1, "Axe", 1);
            // Uses 20 of the axe's 50 durability, leaving the 30 checked after loading.
            belt.Storage.Cells[1].UseItem(20);
            var consumator = new Consumator(factory.SuperStack(Backpack, Belt), new Survival.Signals.Consume(),
                new Statistics.Signals.StatisticsInc(), new GameObject().AddComponent<Other.AudioPlayer>());

            // One water is drunk. Its bottle goes to the backpack's first cell, as both belt cells
            // are taken.
            consumator.Consume(belt.Storage.Cells[0]);
            Assert.Equal("Water:1", At(factory, Belt, 0));
            Assert.Equal("Bottle:1", At(factory, Backpack, 0));

            var player = new PlayerJson();
            factory.Save(player);
            var restored = new ContainersFactory(items);
            // The save is round-tripped through JSON text before loading, so the serialized form
            // is what is checked.
            restored.Load(JsonUtility.FromJson<PlayerJson>(JsonUtility.ToJson(player)));

            Assert.Equal("Water:1", At(restored, Belt, 0));
            Assert.Equal(30, restored.Container(Belt).Cells[1].Durability);
            Assert.Equal(1, restored.Stack(Backpack).Count("Bottle"));
            Assert.Equal("-", At(restored, Backpack, 1));
        }
    }
}
