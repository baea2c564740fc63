using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using InteractableDescription.Views;
using Index = Survival.Activities.Index;
using Range = Survival.Helpers.Range;
using Survival.Islands.Data;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using Survival.Scales.Statuses;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Player
{
    public class PlayerTests
    {
        [Fact]
        public void InTheGameHungerAndThirstFallOverTimeAndTheirAlertHoldsThemUntilClosed()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                var status = container.Resolve<PlayerStatus>();
                Assert.Equal(100, status.Hunger.Value);

                // the Fed and Watered states' effects take 1 hunger each 5 s and 1 thirst each 4 s
                GameHost.Run(8f);
                Assert.Equal(98, status.Hunger.Value);
                Assert.Equal(98, status.Thirst.Value);
                Assert.Equal(100, status.Health.Value);

                // the HUD's status bars show them (HealthManager refreshes the bar of each characteristic's Uid)
                var bars = (UIStatus[])Field(Object.FindObjectOfType<UIHudStatusBar>(), "_uiStatus");
                float Fill(string uid) => ((UnityEngine.UI.Image)Field(System.Array.Find(bars, b => b.Uid == uid), "_fill")).fillAmount;
                Assert.Equal((1f, 0.98f, 0.98f), (Fill("Health"), Fill("Thirst"), Fill("Hunger")));

                // at half thirst its alert shows the needs and holds them until closed (time passes thirty times as fast)
                Time.timeScale = 30f;
                UIThirstHungerAlertView alert;
                while ((alert = Object.FindObjectOfType<UIThirstHungerAlertView>()) == null) GameHost.Run(1f);
                Assert.Equal(("50", "60"), (((UnityEngine.UI.Text)Field(alert, "_thirstText")).text, ((UnityEngine.UI.Text)Field(alert, "_hungerText")).text));
                GameHost.Run(20f);
                Assert.Equal((50, 60), (status.Thirst.Value, status.Hunger.Value));
                Click(alert, "_close");
                GameHost.Run(4f);
                Assert.Equal(49, status.Thirst.Value);
            }
        }

        [Fact]
        public void APlayerWhoWalksOffTheRaftSwimsAtTheWatersLevel()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                var stick = Object.FindObjectOfType<UIHudControlsPanel>().MoveTouchpad;
                stick.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
                stick.OnDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = Vector2.down * 100f });
                GameHost.Run(3f);
                stick.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null));
                GameHost.Run(2f);
                var player = container.Resolve<Survival.Controllers.MovementController>().GetPosition();
                Assert.False(Physics.Raycast(player, Vector3.down, 50f, LayerMask.GetMask("Foundation")));
                Assert.InRange(player.y, -1f, 0f);
            }
        }

        [Fact]
        public void AHookedFishCookedAtABonfireIsEatenFromItsFoodWindowAndFeedsThePlayer()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                Shop.ShopTests.TakeFreeDublons(1); // the speed-up's dublon
                var status = container.Resolve<PlayerStatus>();
                var inventory = container.Resolve<Containers.Controllers.StackContainer>();
                var cooked = new Things.Models.ThingType("CookedFish");

                // a barrel's thatch makes a bonfire; its fish is dragged from the belt to the backpack, thence onto the bonfire, cooked, sped up for a dublon and taken
                Inventory.PickupsTests.HookABarrel();
                Crafting.CraftingTests.Craft("Bonfire");
                Crafting.CraftingTests.Place();
                CookAFish(Crafting.CraftingTests.ToBackpack(container, "Fish"));
                Assert.Equal(1, inventory.Count(cooked));

                var hunger = status.Hunger.Value;
                EatACookedFish(container);
                Assert.Equal(Math.Min(100, hunger + 30), status.Hunger.Value);
                Assert.Equal(0, inventory.Count(cooked));
            }
        }

        [Fact]
        public void InALongerGameTheCookedFishInTheBeltsLastCellIsEatenFromItsFoodWindow()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                var status = container.Resolve<PlayerStatus>();
                var belt = container.ResolveId<Containers.IStorage>("belt");

                // eleven barrels (time four times as fast) fill the belt with the hook, thatch, fish and thatch, the other fish going to the backpack
                Time.timeScale = 4f;
                for (var i = 0; i < 11; i++) Inventory.PickupsTests.HookABarrel();

                // the first description: a thatch's item window, with no food window
                var thatch = Describe(container, "Thatch");
                Assert.True(Field<Component>(thatch, "_itemDescription").gameObject.activeInHierarchy);
                Assert.False(Field<Component>(thatch, "_foodDescription").gameObject.activeInHierarchy);
                Crafting.CraftingTests.Close();

                // thirst runs out; a rain catcher and a bonfire cook a backpack fish for a dublon, and it lands in the belt's last cell
                while (status.Thirst.Value > 0) { GameHost.Run(1f); CloseAlerts(); }
                Time.timeScale = 1f;
                Shop.ShopTests.TakeFreeDublons(1);
                Crafting.CraftingTests.Craft("RainCatcher");
                Crafting.CraftingTests.Place();
                Crafting.CraftingTests.Craft("Bonfire");
                Crafting.CraftingTests.Place();
                CookAFish(container.ResolveId<Containers.IStorage>("backpack"));
                Assert.Equal("CookedFish", belt.Cells[4].Thing?.Uid.Uid);

                var hunger = status.Hunger.Value;
                EatACookedFish(container);
                Assert.Equal(Math.Min(100, hunger + 30), status.Hunger.Value);
            }
        }

        [Fact]
        public void HookedBarrelsRaiseTheLevelAndDyingOfThirstAndHungerLeadsToGameOver()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                var player = ProjectContext.Instance.Container.Resolve<Survival.Controllers.PlayerManager>().GetPlayerJson();

                // each hooked barrel gives 5 experience (PickablesManager) and the first quest's three thatch 10: the first level's 100 raises it, then it counts anew
                // (a throw's pull back can take in two barrels: what the last one gave past 100 is the new level's)
                Time.timeScale = 4f;
                var (before, gained) = (0f, 0);
                container.Resolve<Survival.Signals.AddExpirience>().Listen(amount => gained += amount);
                Inventory.PickupsTests.HookABarrel();
                Assert.Contains(gained, new[] { 5, 10 });
                Assert.Equal(gained, player.CurrentExpirience);
                while (player.Level == 0)
                {
                    (before, gained) = (player.CurrentExpirience, 0);
                    Inventory.PickupsTests.HookABarrel();
                }
                Assert.Equal((1, before + gained - 100f), (player.Level, player.CurrentExpirience));
                Assert.Equal("2", ((UnityEngine.UI.Text)Field(Object.FindObjectOfType<UIHudStatusBar>(true), "_level")).text);

                // thirst runs out first (400 s, hunger 500 s), then health, the two needs racing at its end: the death is kept, and the game over scene opens its statistics window
                DieOfThirstAndHunger();
                Assert.Equal("GameOver", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.True(player.IsDie);
                Assert.Contains(player.Death, new[] { "Thirst", "Hunger" });
                var statistics = Object.FindObjectOfType<Survival.GameOver.StatisticsWindowView>();
                Assert.True(statistics.gameObject.activeInHierarchy);
                var counts = ProjectContext.Instance.Container.Resolve<Statistics.StatisticsManager>();
                Assert.Equal(counts.Get("player.enemyKills").ToString(), ((UnityEngine.UI.Text)Field(statistics, "_sharkKills")).text);
                Assert.True(counts.Get("resource.collected.all") > 0); // the hooked barrels' things
                Assert.Equal(counts.Get("resource.collected.all").ToString(), ((UnityEngine.UI.Text)Field(statistics, "_resource")).text);
                Assert.Equal(player.Death == "Thirst" ? "DIED OF THIRST" : "STARVED TO DEATH", ((UnityEngine.UI.Text)Field(statistics, "_heading")).text);
                Assert.Equal("Eat and drink to stay alive", ((UnityEngine.UI.Text)Field(statistics, "_subHeader")).text);
            }
        }

        // The bonfire's marker opens its window: the backpack's fish dropped on its input, cooked, sped up for a dublon and taken
        internal static void CookAFish(Containers.IStorage backpack)
        {
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m is Markers.Models.StationMarker s && s.Instance.Name == "Bonfire"));
            Crafting.CraftingTests.DropOnInput(backpack, "Fish");
            var view = Object.FindObjectOfType<Survival.Views.UIPanels.UIStationBonfirePanel>();
            Click(Field(view, "_resultDisplay"), "_cook");
            var slot = Field<System.Array>(Field(view, "_progressDisplay"), "_slots").GetValue(0);
            Click(slot, "_speedUp");
            Click(slot, "_take");
            Crafting.CraftingTests.Close();
        }

        // Tapped on the belt in the backpack window, a thing opens its description window
        internal static ItemDescriptionView Describe(DiContainer c, string thing)
        {
            Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_backpackButton");
            GameHost.Run(0.1f);
            var belt = c.ResolveId<Containers.IStorage>("belt");
            var cell = Display(Object.FindObjectOfType<UIInventoryInfoPanelNEW>(), "_itemsLeft")[Array.FindIndex(belt.Cells, cell => cell.Thing?.Uid.Uid == thing)];
            cell.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
            cell.GetComponent<ItemObjectDescription>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            GameHost.Run(0.1f);
            return Object.FindObjectOfType<ItemDescriptionView>(true);
        }

        // A cooked fish tapped on the belt shows its food window, whose use button eats it
        internal static void EatACookedFish(DiContainer c)
        {
            var food = Field<Component>(Describe(c, "CookedFish"), "_foodDescription");
            Assert.True(food.gameObject.activeInHierarchy);
            Click(food, "_buttonUse");
            GameHost.Run(0.2f);
            Crafting.CraftingTests.Close();
        }

        // The player closes the health's and the needs' alerts that show
        internal static void CloseAlerts()
        {
            var hp = Object.FindObjectOfType<UIHpAlertView>();
            if (hp != null) Click(hp, "_close");
            var needs = Object.FindObjectOfType<UIThirstHungerAlertView>();
            if (needs != null) Click(needs, "_close");
        }

        // Game time passes thirty times as fast, the alerts closed as they show, until the player dies and the game over scene opens
        private static void DieOfThirstAndHunger()
        {
            Time.timeScale = 30f;
            for (var i = 0; i < 900 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game"; i++)
            {
                GameHost.Run(1f);
                CloseAlerts();
            }
            Time.timeScale = 1f;
            GameHost.Run(3f);
        }

        // The player dies of thirst and hunger; the game over statistics' next button leads to the respawn window
        private static Survival.GameOver.RespawnWindowView DieToTheRespawnWindow()
        {
            DieOfThirstAndHunger();
            ((UnityEngine.UI.Button)Field(Object.FindObjectOfType<Survival.GameOver.StatisticsWindowView>(), "_next")).onClick.Invoke();
            GameHost.Run(1.5f);
            return Object.FindObjectOfType<Survival.GameOver.RespawnWindowView>();
        }

        [Theory]
        [InlineData(0, global::Save.RespawnType.Free, 1, 3)]
        [InlineData(1, global::Save.RespawnType.Dublon, 2, 1)] // its cost, 5, in StatusesSettings
        [InlineData(2, global::Save.RespawnType.Video, 1, 0)] // no ad loads: it takes 3 dublons instead
        public void EachRespawnButtonStartsTheGameAgainForWhatItsTypeAsks(int button, global::Save.RespawnType type, int presses, int dublons)
        {
            using (new TempDataPath())
            {
                Quests.QuestsTests.StartGame();
                Shop.ShopTests.TakeFreeDublons(presses);
                ((UISimpleButton)Field<System.Array>(DieToTheRespawnWindow(), "_respawnButtons").GetValue(button)).OnPointerClick(null);
                GameHost.Run(1.5f);
                Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                var player = ProjectContext.Instance.Container.Resolve<Survival.Controllers.PlayerManager>().GetPlayerJson();
                Assert.Equal((type, dublons, false), (player.RespawnType, player.Dublon, player.IsDie));
            }
        }

        [Fact]
        public void TheRespawnWindowsBankOpensTheShopAtItsMoneyRubric()
        {
            using (new TempDataPath())
            {
                Quests.QuestsTests.StartGame();
                Click(DieToTheRespawnWindow(), "_bank");
                GameHost.Run(1.5f); // the respawn window's hide takes 0.9 s before the bank shows
                var shop = Object.FindObjectOfType<DefaultNamespace.ModernShop.ModernShopView>();
                Assert.True(Shop.ShopTests.Scene.Resolve<Survival.Windows.BankManager>().IsOpen);
                var rubric = Field<List<DefaultNamespace.ModernShop.RubricButton>>(shop, "_rubricButtons").Single(b => Field<GameObject>(b, "_selectImage").activeSelf);
                Assert.Equal("MONEY", Field<UnityEngine.UI.Text>(rubric, "_name").text);
            }
        }

        [Fact]
        public void ReachingLevelNineOpensTheSandboxWhichTheMainScreenThenOffers()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();

                // level 9 takes 13100 experience (PlayerLevels), hours of play: the player is one hooked barrel short of it, as a saved game would hold him
                var player = ProjectContext.Instance.Container.Resolve<Survival.Controllers.PlayerManager>().GetPlayerJson();
                (player.Level, player.CurrentExpirience) = (8, container.Resolve<Things.Models.PlayerLevels>().Levels[8].Expirience - 5);
                Inventory.PickupsTests.HookABarrel();
                Assert.Equal(9, player.Level);
                var sandbox = Object.FindObjectOfType<Survival.Views.SandboxWindow>();
                Assert.True(sandbox.gameObject.activeInHierarchy);

                Click(sandbox, "_closeButton");

                // pause → main menu → yes: the main screen now offers the sandbox
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_settingsButton");
                Click(container.Resolve<UIPauseView>(), "_mainMenuButton");
                Click(container.Resolve<YesNoPopup>(), "_yesButton");
                GameHost.Run(1f);
                Assert.True(Field<GameObject>(Object.FindObjectOfType<MainScreen.MainScreenWindow2>(), "_greenButton").activeSelf);
            }
        }

        [Fact]
        public void ThePhotoButtonOpensPhotoModeWhoseShotShowsThePictureWithShareAndSave()
        {
            using (new TempDataPath())
            {
                var container = Quests.QuestsTests.StartGame();
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_photoButton");
                GameHost.Run(0.5f);
                var photoMode = Object.FindObjectOfType<Survival.PhotoMode.UIPhotoModeView>();
                Assert.True(photoMode.gameObject.activeInHierarchy);

                // the shot is saved, loaded back and shown in the share/save window
                Click(photoMode, "_action");
                GameHost.Run(1f);
                var picture = Object.FindObjectOfType<Survival.PhotoMode.View.TwoButtonView>();
                Assert.True(picture.gameObject.activeInHierarchy);
                Assert.NotNull(((UnityEngine.UI.Image)Field(picture, "_picture")).sprite);
                Click(picture, "_save"); // off Android no gallery folder is found: it is shared instead

                Click(picture, "_close");
                Click(photoMode, "_home");
                GameHost.Run(1f);
                Assert.False(photoMode.gameObject.activeInHierarchy);

                // the photo camera's settings are stored as the game is left for the main menu
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_settingsButton");
                Click(container.Resolve<UIPauseView>(), "_mainMenuButton");
                Click(container.Resolve<YesNoPopup>(), "_yesButton");
                GameHost.Run(1f);
                Assert.True(ProjectContext.Instance.Container.Resolve<Acme.Cloud.DataService.Interfaces.IDataService>().Has("Save.CameraManager"));
            }
        }

        [Fact]
        public void CharacteristicStaysWithinItsRangeAndReportsItsStates()
        {
            var states = new List<string>();
            var data = new CharacteristicData
            {
                Uid = "Hunger", Value = 50, CommonRange = new Range(0, 100),
                Intervals = new List<RangeName> { new RangeName("Starving", 0, 20), new RangeName("Fed", 21, 100) }
            };
            var hunger = new CharacteristicFabric().Create(data, states.Add);
            Assert.Equal(new[] { "Hunger.Fed.on" }, states);

            hunger.Change(new ChangesData(EffectType.increment, 0, 80));
            Assert.Equal(100, hunger.Value);
            hunger.Change(new ChangesData(EffectType.increment, 0, -150));
            Assert.Equal(0, hunger.Value);
            Assert.Equal("Starving", hunger.CurrentState.Name);
            Assert.Contains("Hunger.Fed.off", states);

            // up and down stop at their goal; a max limit (a canopy) widens the range
            hunger.Change(new ChangesData(EffectType.up, 30, 50));
            Assert.Equal(30, hunger.Value);
            hunger.Change(new ChangesData(EffectType.down, 25, 50));
            Assert.Equal(25, hunger.Value);
            hunger.Change(new ChangesData(EffectType.maxLimit, 20, 0));
            hunger.Change(new ChangesData(EffectType.increment, 0, 500));
            Assert.Equal(120, hunger.Value);
            Assert.Equal(120, hunger.Max);
        }

        [Fact]
        public void AnEffectChangesItsCharacteristicUntilItsEndSignal()
        {
            var hunger = new CharacteristicFabric().Create(new CharacteristicData
            {
                Uid = "Hunger", Value = 50, CommonRange = new Range(0, 100), Intervals = new List<RangeName>()
            }, s => { });
            var effects = new EffectFabric(new EffectViewManager(null));
            var none = new EffectViewData { Background = new ViewData { Image = "" }, Icon = new ViewData { Image = "" } };
            effects.Create(new EffectData
            {
                Uid = "Night", View = none, Endings = new List<EndEffect>(), Actions = new List<EffectActionData>
                {
                    new EffectActionData { Characteristic = "Hunger", Type = EffectType.increment, Value = -5, RepeatTime = 1 }
                }
            }, (uid, data) => hunger.Change(data));
            effects.Create(new EffectData
            {
                Uid = "Canopy", View = none, Endings = new List<EndEffect>(), Actions = new List<EffectActionData>
                {
                    new EffectActionData { Characteristic = "Hunger", Type = EffectType.maxLimit, Goal = 20, IsInvertOnEnd = true }
                }
            }, (uid, data) => hunger.Change(data));
            Assert.Equal(120, hunger.Max);

            for (var i = 0; i < 95; i++) Engine.Frame();
            Assert.Equal(35, hunger.Value);

            effects.DeactivateEffect("Night.off");
            effects.DeactivateEffect("Canopy.off");
            for (var i = 0; i < 95; i++) Engine.Frame();
            Assert.Equal(35, hunger.Value);
            Assert.Equal(100, hunger.Max);
        }
    }
}
