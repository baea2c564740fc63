using System.Reflection;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using Analytics;
using Acme.Analytics;
using Containers.Controllers;
using Containers.Models;
using Installers;
using LoadLevelManager.Signals;
using Manufactures;
using Observer;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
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


        // What the ProjectContext and the Game scene bind for these windows: localization, analytics, the windows.
        private static DiContainer Game()
        {
            var c = new DiContainer();
            c.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
            c.BindInstance(ScriptableObject.CreateInstance<PlainLocalizationData>());
            c.BindInstance(ScriptableObject.CreateInstance<LanguageGroups>());
            c.BindInstance(new[] {Language.English});
            c.Bind<ILocalizationLanguage>().To<LanguageDetector>().AsSingle();
            c.Bind<ILocalizationInternal>().To<PlainLocalizationProvider>().AsSingle();
            c.Bind<LocalizationManager>().AsSingle();
            c.Bind<AnalyticsController>().AsSingle();
            c.Bind<AnalyticsManager>().AsSingle();
            c.BindInstance(new GameObject("Interface").AddComponent<UIHudInterface>());
            c.DeclareSignal<OnBack>();
            c.DeclareSignal<OnBackFull>();
            c.DeclareSignal<Pause>();
            c.DeclareSignal<UnloadLevel>();
            c.Bind<NavigationStack>().AsSingle();
            c.Bind<PrefabsFactory>().AsSingle();
            c.Bind<WindowsController>().AsSingle();
            c.Bind<ObserverManager>().AsSingle();
            return c;
        }

        private static void Click(object view, string button)
        {
            var field = view.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic);
            ((UISimpleButton)field.GetValue(view)).OnPointerClick(null);
        }

        [Fact]
        public void CraftingTakesTheIngredientsFromBackpackAndBeltAndTheQueuePutsTheResultInAfterItsTime()
        {
            Engine.Reset();
            var backpack = new Storage.Settings {Uid = "Backpack", Size = 2};
            var belt = new Storage.Settings {Uid = "Belt", Size = 2};
            var factory = new ContainersFactory(Db());
            factory.Stack(backpack).Put(new ThingType("Log"), 1);
            factory.Stack(belt).Put(new ThingType("Log"), 1);
            factory.Stack(belt).Put(new ThingType("Rope"), 1);

            var c = Game();
            c.DeclareSignal<RecipeSelect>();
            c.DeclareSignal<StatisticsInc>();
            var alert = new GameObject("Alert").AddComponent<UIAlertPopup>();
            Engine.Fill(alert);
            WindowBindings.BindWindow<UIAlertPopup, UiInterfaceFactory<UIAlertPopup>>(c, alert);
            c.Bind<AlertPopupManager>().AsSingle();
            var view = new GameObject("CraftInfo").AddComponent<UICraftInfoPanel>();
            Engine.Fill(view);
            c.BindInstance(view);
            c.BindInstance(factory.SuperStack(backpack, belt));
            c.Bind<CraftingQueue>().AsSingle();
            c.Bind<CraftInfoManager.Transitions>().AsSingle();
            c.Bind<CraftInfoManager>().AsSingle();

            var manager = c.Resolve<CraftInfoManager>();
            var queue = c.Resolve<CraftingQueue>();
            var stack = factory.SuperStack(backpack, belt);
            var isCrafting = c.Resolve<ObserverManager>().GetObserver<bool>("IsCrafting");
            var spear = new Recipe {Uid = "Spear", Time = 1, Result = Of("Spear", 1), Ingredients = new[] {Of("Log", 2), Of("Rope", 1)}};
            manager.Listen();
            c.Resolve<RecipeSelect>().Fire(spear);

            Click(view, "_craft");
            Assert.Equal(0, stack.Count(new ThingType("Log")));
            Assert.Equal(0, stack.Count(new ThingType("Rope")));
            Assert.Equal(1, queue.Count);
            Assert.True(isCrafting.Value);
            for (var i = 0; i < 10; i++)
            {
                Engine.Frame();
                queue.Tick();
            }
            Assert.Equal(0, stack.Count(new ThingType("Spear")));
            for (var i = 0; i < 30 && queue.Count > 0; i++)
            {
                Engine.Frame();
                queue.Tick();
            }
            Assert.Equal(1, stack.Count(new ThingType("Spear")));
            Assert.False(isCrafting.Value);

            Click(view, "_craft");
            Assert.Equal(0, queue.Count);
            Assert.Equal(1, stack.Count(new ThingType("Spear")));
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
