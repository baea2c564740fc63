using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Interfaces;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;
using Acme.Merchant;
using Construct.Model;
using Containers;
using DropContainers01;
using Survival.Models;
using Markers.Models;
using Survival.Views.UIPanels;
using Containers.Controllers;
using DefaultNamespace.ModernShop.Other;
using Dublons.Signals;
using Host;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using MainScreen;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.RatingRaft;
using DefaultNamespace.TimeOffers;
using Statistics.Signals;
using Survival.Activities;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Shop
{
    public class ShopTests : IDisposable
    {
        private readonly TempDataPath _data = new TempDataPath();

        public void Dispose()
        {
            ProjectContext.Setup = null;
            _data.Dispose();
        }

        private static Items Items(params Recipe[] recipes)
        {
            var items = ScriptableObject.CreateInstance<Items>();
            items.List.Add(new Item { Uid = "Thatch", StackSize = 20 });
            items.Recipes.AddRange(recipes);
            return items;
        }

        private static Valuable[] Of(string product, int amount) =>
            new[] { new Valuable { Product = new Product(product), Amount = amount } };

        private static MerchantController Merchant(out MerchantInventory inventory)
        {
            var products = ScriptableObject.CreateInstance<Products>();
            products.SetValues(new List<Product> { new Product("Dublon"), new Product("Thatch") });
            var purchases = ScriptableObject.CreateInstance<Purchases>();
            purchases.SetValues(new[] { new Purchase("thatch", Of("Thatch", 5), new Price { Currency = Of("Dublon", 15) }) });
            inventory = new MerchantInventory(products, new MockDataService(), null, null);
            return new MerchantController(inventory, purchases);
        }

        // The HUD's bank, whose free dublons cell gives 3 a press (GoodsDataBase) with its two popups' ok, then its close button
        internal static void TakeFreeDublons(int presses)
        {
            ClickBank();
            GameHost.Run(0.5f);
            var cells = Field<List<ModernShopBaseCellView>>(Object.FindObjectOfType<ModernShopView>(), "_cells");
            for (var i = 0; i < presses; i++)
            {
                Click(cells[3], "_button");
                GameHost.Run(0.5f);
                Click(Object.FindObjectOfType<PurchaseDonePopup>(), "_okButton");
                GameHost.Run(0.5f);
                Click(Object.FindObjectOfType<UIPurchasePopup>(), "_okButton");
                GameHost.Run(0.5f);
            }
            Click(Object.FindObjectOfType<UIBankView>(), "_close");
            GameHost.Run(0.5f);
        }

        internal static DiContainer Scene => Object.FindObjectOfType<SceneContext>().Container;

        // The HUD's dublon bank button
        internal static void ClickBank() => Field<UISimpleButton[]>(Object.FindObjectOfType<UIHudStatusBar>(), "_banks")[1].OnPointerClick(null);

        [Fact]
        public void TheHudsBankOpensTheShopsRubricsAndCellsWhoseInAppPurchaseTheBillingLeavesUnpaid()
        {
            var container = Quests.QuestsTests.StartGame();
            ClickBank();
            GameHost.Run(0.5f);

            var shop = Object.FindObjectOfType<ModernShopView>();
            Assert.True(container.Resolve<BankManager>().IsOpen);
            Assert.True(shop.gameObject.activeInHierarchy);
            // the rubrics of ModernShopData (Best, Mail, Money) and the cells of the first: dublons pack, thatch pack, a filler; free dublons, premium; the superbox, fillers
            var cells = Field<List<ModernShopBaseCellView>>(shop, "_cells");
            Assert.Equal(new[] { "ModernShopOneItemCellView", "ModernShopSmallCellView", "ModernShopMockCellView", "ModernShopOneItemCellView", "ModernShopOneItemCellView",
                    "ModerShopSuperBoxCellView", "ModernShopMockCellView", "ModernShopMockCellView" },
                cells.Select(c => c.GetType().Name));

            Click(cells[0], "_button");
            Assert.Equal(0, container.Resolve<ICurrencyAmount>().Currency);
            Assert.Null(Object.FindObjectOfType<PurchaseDonePopup>());
        }

        [Fact]
        public void ASuperboxBoughtForDublonsDrawsAPrizeIntoTheMailWhichTheBanksMailHandsToTheBackpack()
        {
            var container = Quests.QuestsTests.StartGame();
            TakeFreeDublons(2);
            var balance = container.Resolve<ICurrencyAmount>();
            var mail = container.Resolve<MailManager>();

            // the bank's superbox cell opens the superbox, whose dublons button pays 5, then the wheel turns to the prize
            ClickBank();
            GameHost.Run(0.5f);
            Click(Field<List<ModernShopBaseCellView>>(Object.FindObjectOfType<ModernShopView>(), "_cells").OfType<ModernShop.Cells.ModerShopSuperBoxCellView>().Single(), "_button");
            GameHost.Run(0.5f);
            Click(Object.FindObjectOfType<SuperboxWindow>(), "_dublonButton");
            Assert.Equal(1, balance.Currency);
            var wheel = Object.FindObjectOfType<SuperboxWindowReceivePrize>();
            var take = Field<UISimpleButton>(wheel, "_onTakeButton");
            for (var i = 0; i < 100 && !take.gameObject.activeSelf; i++)
            {
                GameHost.Run(1f);
            }

            Click(wheel, "_onTakeButton");
            Assert.Equal(1, mail.CountMessages());
            var prize = mail.GetMessages()[0];
            Assert.Contains(prize.Item, new[] { "Thatch", "Fish", "Hook" });

            // the popup that shows the prize closed, back in the bank: its mail rubric's cell's take button hands the prize to the backpack
            Click(Object.FindObjectOfType<UIPurchasePopup>(), "_closeButton");
            GameHost.Run(0.5f);
            var shop = Object.FindObjectOfType<ModernShopView>();
            Field<List<RubricButton>>(shop, "_rubricButtons")[1].OnPointerClick(null);
            Click(Field<List<ModernShopBaseCellView>>(shop, "_cells")[0], "_button");
            Assert.Equal(0, mail.CountMessages());
            Assert.Equal(prize.Quantity, container.ResolveId<IStorage>("backpack").Cells.Where(c => c?.Thing != null && c.Thing.Uid.Uid == prize.Item).Sum(c => c.Quantity));
        }

        [Fact]
        public void IngredientsThatTheInventoryLacksAreBoughtForDublonsAndTheActionGoesOn()
        {
            var container = Quests.QuestsTests.StartGame();
            TakeFreeDublons(1);
            var balance = container.Resolve<ICurrencyAmount>();

            // the workbench studied and crafted with no thatch at all: the 2 thatch that its recipe asks are offered at their price, then it is placed
            Crafting.CraftingTests.Craft("Workbench");
            Click(Object.FindObjectOfType<UIItemPurchseWithVideoPopup>(), "_coinsButton");
            Assert.Equal(1, balance.Currency);
            Crafting.CraftingTests.Place();
            Assert.Equal("Workbench", Workbench().Name);
            Assert.Equal(0, container.Resolve<StackContainer>().Count(container.Resolve<Items>().Get("Thatch").Uid));
        }

        [Fact]
        public void TheFirstIslandsArrivalStartsATimeOfferWhoseButtonOpensItsWindowAndWhichOutlastsARestart()
        {
            // TimeOffersData: the traveler set, shown on the arrival at the first island, starts the thatch pack's offer, with a button on the HUD
            World.WorldTests.PlayToTheIsland();
            var button = Object.FindObjectOfType<TimeOfferButton>();
            Assert.Equal("thatch_pack", button.Uid);
            button.OnPointerClick(null);
            Assert.Equal("thatch_pack", Object.FindObjectOfType<TimeOfferWindow>().Offer.ShopUid);

            // buying it goes to the billing, which leaves it unpaid: the offer stays, after a restart too
            Click(Object.FindObjectOfType<TimeOfferWindow>(), "_buyButton");
            Quests.QuestsTests.StartGame();
            Assert.Equal("thatch_pack", Object.FindObjectOfType<TimeOfferButton>().Uid);
        }

        [Fact]
        public void TheSpeedUpPopupsDublonsButtonPaysItsCostWhichIsKeptAfterARestart()
        {
            var container = Quests.QuestsTests.StartGame();
            TakeFreeDublons(1);
            var balance = container.Resolve<ICurrencyAmount>();

            // a workbench crafted and placed, its shirt started with three barrels' thatch; the progress slot's speed up asks for dublons
            for (var i = 0; i < 3; i++) Inventory.PickupsTests.HookABarrel();
            Crafting.CraftingTests.Craft("Workbench");
            Crafting.CraftingTests.Place();
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m is StationMarker s && s.Instance == Workbench()));
            Object.FindObjectOfType<UIRecipesUpgradablePanel>().GetComponentsInChildren<UIRecipeUpgradableSlot>(true).Single().OnPointerClick(null);
            var view = Object.FindObjectOfType<UIStationUpgradablePanel>();
            Click(Field(view, "_resultDisplay"), "_cook");
            GameHost.Run(0.3f);
            Click(Field<System.Array>(Field(view, "_progressDisplay"), "_slots").GetValue(0), "_speedUp");
            var popup = Object.FindObjectOfType<SpeedUpPopup>();
            Assert.Equal("2", Field<UnityEngine.UI.Text>(popup, "_cost").text);
            Click(popup, "_dublonsButton");
            Assert.Equal(1, balance.Currency);

            GameHost.Start("Splash");
            Assert.Equal(1, ProjectContext.Instance.Container.Resolve<ICurrencyAmount>().Currency);
        }

        [Fact]
        public void TheBoxesOpenForDublonsIntoTheBackpackWhileTheirVideosStayUnavailable()
        {
            var container = World.WorldTests.PlayToTheIsland();
            TakeFreeDublons(4); // 12: the boxes take 8
            var balance = container.Resolve<ICurrencyAmount>();
            var backpack = container.ResolveId<IStorage>("backpack");
            int Fish() => backpack.Cells.Where(c => c?.Thing != null && c.Thing.Uid.Uid == "Fish").Sum(c => c.Quantity);
            void TapDrop(string name) => World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m.Uid == Object.FindObjectsOfType<DropContainerComponent>().Single(d => d.name == name).gameObject.GetInstanceID().ToString()));

            // island 1.1's main box (IslandDropData, DropContainers/MainBox) from its marker: its first prize costs 5 dublons and opens the prize window
            var fish = Fish();
            TapDrop("MainBox(Clone)");
            var mainBox = Object.FindObjectOfType<UIMainBoxOpenView>();
            Click(mainBox, "_open");
            Assert.Equal(7, balance.Currency);
            Assert.Equal(fish + 2, Fish());
            Assert.True(Object.FindObjectOfType<UIMainBoxPrizeOpen>().gameObject.activeInHierarchy);
            Field<UISimpleButton[]>(Object.FindObjectOfType<UIMainBoxPrizeOpen>(), "_closeButtons")[0].OnPointerClick(null);
            // its second is a video's (cost 0 in BoxSettings): the button asks for the video, which no ad has loaded, and takes no dublons
            Assert.True(Field<GameObject>(mainBox, "_forVideo").activeSelf);
            Click(mainBox, "_open");
            Assert.Equal(7, balance.Currency);
            Assert.Equal(fish + 2, Fish());
            Field<UISimpleButton[]>(mainBox, "_close")[0].OnPointerClick(null);
            Assert.False(mainBox.gameObject.activeInHierarchy);

            // its army box, a closed drop container: its first prize is a video's too
            TapDrop("ArmyBox(Clone)");
            var armyBox = Object.FindObjectOfType<UIArmyBoxOpenView>();
            Click(armyBox, "_open");
            Assert.Equal(7, balance.Currency);
            Field<UISimpleButton[]>(armyBox, "_close")[0].OnPointerClick(null);

            // back on the raft, the lottery box that the starting raft holds opens from its marker: 3 dublons a prize
            World.WorldTests.BackToTheRaft(container);
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m is StationMarker s && s.Instance.Name == "LotteryBox"));
            var had = backpack.Cells.Sum(c => c.Quantity);
            Click(Object.FindObjectOfType<UILotteryBoxWindow>(), "_open");
            Assert.Equal(4, balance.Currency);
            Assert.True(backpack.Cells.Sum(c => c.Quantity) > had);
            Assert.True(Object.FindObjectOfType<UIMainBoxPrizeOpen>().gameObject.activeInHierarchy);
            // (the dublon chest, AddSpecialItem("DublonStatic"), comes only from a special floating item, which the floating data leaves out: hooked beside a barrel, its window would halt every hook)
        }

        [Fact]
        public void AStationIsUpgradedForTheDublonsThatThePopupAsksAndKeepsItsLevel()
        {
            var container = Quests.QuestsTests.StartGame();
            TakeFreeDublons(4);
            var balance = container.Resolve<ICurrencyAmount>();
            // a workbench crafted from a barrel's thatch and placed on the raft; its marker opens it
            Inventory.PickupsTests.HookABarrel();
            Crafting.CraftingTests.Craft("Workbench");
            Crafting.CraftingTests.Place();
            var workbench = Workbench();
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m is StationMarker s && s.Instance == workbench));
            var panel = Object.FindObjectOfType<UIStationUpgradablePanel>();

            // its upgrade button, while its processes are not done, asks for dublons; no is free
            Click(panel, "_upgradeDisabled");
            Click(Object.FindObjectOfType<YesNoPopup>(), "_noButton");
            Assert.Equal(12, balance.Currency);
            Click(panel, "_upgradeDisabled");
            var popup = Object.FindObjectOfType<YesNoPopup>();
            Click(popup, "_yesButton");
            Assert.Equal(2, balance.Currency);
            Assert.Equal(1, workbench.Data.First(d => d.Key == "Level").Value);
            Assert.False(popup.gameObject.activeInHierarchy);

            // the next level's 20 are more than the player has
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m is StationMarker s && s.Instance == workbench));
            Click(Object.FindObjectOfType<UIStationUpgradablePanel>(), "_upgradeDisabled");
            Click(Object.FindObjectOfType<YesNoPopup>(), "_yesButton");
            Assert.Equal(2, balance.Currency);
            Assert.Equal(1, workbench.Data.First(d => d.Key == "Level").Value);

            // the station keeps its level when the raft is built again after a restart
            Quests.QuestsTests.StartGame();
            Assert.Equal(1, Workbench().Data.First(d => d.Key == "Level").Value);
        }

        private static StationInstance Workbench() => Object.FindObjectsOfType<UIStationComponent>().Select(s => Scene.Resolve<StationManager>().FindInstance(s.Uid)).Single(i => i.Name == "Workbench");

        [Fact]
        public void TheHudShowsTheRaftsRatingWhichANewBuildingRaises()
        {
            Quests.QuestsTests.StartGame();

            // the start raft: nine thatch foundations of rating 1 (their recipe's)
            var rating = Field<UnityEngine.UI.Text>(Object.FindObjectOfType<UIHudStatusBar>(), "_ratingValue");
            Assert.Equal("9", rating.text);

            // a foundation crafted from two barrels' thatch and placed with the replace panel's build button raises it
            Inventory.PickupsTests.HookABarrel();
            Inventory.PickupsTests.HookABarrel();
            Crafting.CraftingTests.Craft("ThatchFoundation");
            Crafting.CraftingTests.Place();
            Assert.Equal("10", rating.text);
        }

        [Fact]
        public void TheMerchantSellsOnlyWhatTheBalanceCoversAndKeepsTheCountsAfterARestart()
        {
            var merchant = Merchant(out var inventory);
            var dublon = inventory.Find("Dublon");
            inventory.Give(dublon, 10);
            var sold = new List<Purchase>();

            Assert.False(merchant.Buy("thatch", sold.Add));
            Assert.Equal(new[] { 10, 0 }, new[] { merchant.Count("Dublon"), merchant.Count("Thatch") });
            Assert.False(inventory.Take(dublon, 11));

            inventory.Give(dublon, 10);
            Assert.True(merchant.Buy("thatch", sold.Add));
            Assert.Equal(new[] { "thatch" }, sold.Select(p => p.Uid));
            Assert.Same(merchant.Find("thatch"), merchant.LastPurchase);

            Engine.Reset();
            merchant = Merchant(out _);
            Assert.Equal(new[] { 5, 5 }, new[] { merchant.Count("Dublon"), merchant.Count("Thatch") });
        }

        [Fact]
        public void MailSplitsADeliveryIntoStacksAndKeepsItUntilEachIsTaken()
        {
            var mail = new MailManager(new MockDataService(), Items());
            mail.PutMessage(new MailMessage("Thatch", 45));
            mail.RemoveMessage(3);
            Assert.Equal(new[] { 20, 20, 5 }, mail.GetMessages().Select(m => m.Quantity));

            mail.RemoveMessage(0);
            Engine.Reset();
            mail = new MailManager(new MockDataService(), Items());
            Assert.Equal(2, mail.CountMessages());
            Assert.Equal(new[] { 20, 5 }, mail.GetMessages().Select(m => m.Quantity));
        }

        [Fact]
        public void TheRaftsRatingIsTheSumOfItsBuildingsRatings()
        {
            var container = new DiContainer();
            container.DeclareSignal<BuildingsChange>();
            container.BindInstance(Items(
                new Recipe { Uid = "Foundation", Rating = 2, Result = new Ingredient { Thing = "ThatchFoundation" } },
                new Recipe { Uid = "Wall", Rating = 3, Result = new Ingredient { Thing = "ThatchWall" } }));
            container.Bind<RatingRaftManager>().AsSingle();
            var rating = container.Resolve<RatingRaftManager>();
            var change = container.Resolve<BuildingsChange>();

            change.Fire(new List<string> { "ThatchFoundation", "ThatchFoundation", "ThatchWall", "Hook" });
            Assert.Equal(7, rating.GetCurrentRating());
            change.Fire(null);
            Assert.Equal(7, rating.GetCurrentRating());
            change.Fire(new List<string>());
            Assert.Equal(0, rating.GetCurrentRating());
        }
    }
}
