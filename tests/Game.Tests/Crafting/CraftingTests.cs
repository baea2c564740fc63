using System.Linq;
using System.Reflection;
using Acme.Analytics;
using Analytics;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Host;
using InteractableInterface.StandartView;
using Manufactures;
using Survival.Controllers;
using Survival.Controllers.Windows.NeedMore;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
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


        private static void Click(object view, string button)
        {
            var field = view.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic);
            ((UISimpleButton)field.GetValue(view)).OnPointerClick(null);
        }

        [Fact]
        public void TheRecipeListCraftsWithTheIngredientsOfBackpackAndBeltAndTheQueuePutsTheResultInAfterItsTime()
        {
            using (new TempDataPath())
            {
                var c = GameScene.Start();
                var thatch = new ThingType("Thatch");
                var backpack = c.ResolveId<IStorage>("backpack");
                var belt = c.ResolveId<IStorage>("belt");
                backpack.Cells[3].Put(c.Resolve<ItemDb>().Get(thatch), 1);
                belt.Cells[4].Put(c.Resolve<ItemDb>().Get(thatch), 2);
                var stack = c.Resolve<StackContainer>();
                var queue = c.Resolve<CraftingQueue>();

                // the list's slot prefab holds an InteractableComponent in the game (a blank one here)
                var list = c.Resolve<UIRecipesPanel>();
                ((Component)typeof(UIRecipesPanel).GetField("_recipePrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list))
                    .gameObject.AddComponent<InteractableComponent>();
                // the crafting window's panels as CraftingManager listens to them
                c.Resolve<CraftInfoManager>().Listen();
                c.Resolve<RecipesManager>().Listen();
                var slots = list.GetComponentsInChildren<UIRecipeSlot>(true);
                Assert.Equal(3, slots.Length);
                slots.Single(s => Index(s) == 1).OnPointerClick(null);
                Click(c.Resolve<UICraftInfoPanel>(), "_craft");

                Assert.Equal(1, stack.Count(thatch));
                Assert.Equal(1, queue.Count);
                GameHost.Run(2f);
                Assert.Equal(0, stack.Count(new ThingType("ThatchPants")));
                GameHost.Run(1.5f);
                Assert.Equal(0, queue.Count);
                Assert.Equal(1, c.Resolve<StackContainer>().Count(new ThingType("ThatchPants")));

                // one thatch is not enough for another pair: nothing is taken
                Click(c.Resolve<UICraftInfoPanel>(), "_craft");
                Assert.Equal(1, stack.Count(thatch));
                Assert.Equal(0, queue.Count);
            }
        }

        [Fact]
        public void ProcessesRunUpToTheirLimitThenNeedMoreOpensAndAnEndedOneFreesItsPlace()
        {
            using (new TempDataPath())
            {
                var c = GameScene.Start();
                var processes = c.Resolve<ProcessesManager>();
                GameScene.Holds<Text>("_needMoreProcesses", "_cancel"); // the button's label

                for (var i = 0; i < processes.GetMax(); i++)
                {
                    Assert.True(processes.StartProcess(1 + i));
                }
                Assert.False(processes.StartProcess(10));
                Assert.True(Object.FindObjectOfType<NeedMoreProcessesView>().gameObject.activeInHierarchy);

                GameHost.Run(1.5f);
                Assert.Equal(processes.GetMax() - 1, processes.GetCurrent());
                Assert.True(processes.StartProcess(10));
            }
        }

        private static int Index(UIRecipeSlot slot) =>
            (int)typeof(UIRecipeSlot).GetField("_index", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(slot);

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
