using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;
using Acme.Merchant;
using DefaultNamespace.ModernShop.Mail;
using DefaultNamespace.RatingRaft;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Game.Tests.Shop
{
    public class ShopTests : IDisposable
    {
        private readonly string _old = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        private readonly string _path = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid());

        public ShopTests()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _path);
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            ProjectContext.Setup = null;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _old);
            if (Directory.Exists(_path)) Directory.Delete(_path, true);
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

        [Fact]
        public void TheBillingAnswersUnpaidSoNoPurchaseOrSubscriptionGoesThrough()
        {
            ProjectContext.Setup = context =>
            {
                var installer = new GameObject("MarketInstaller").AddComponent<MarketInstaller>();
                installer.transform.SetParent(context.transform, false);
                Engine.Fill(installer);
                context.MonoInstallers.Add(installer);
            };
            var container = ProjectContext.Instance.Container;
            var market = container.Resolve<MarketController>();
            var answers = new List<Response>();

            market.Buy("dublons_pack", (goods, response) => answers.Add(response));
            market.Subscribe("subscription_premium", (subscription, response) => answers.Add(response));
            Assert.False(market.CanBuy(container.Resolve<GoodsDataBase>().Get("dublons_pack")));
            Assert.False(market.IsSubscriptionEnabled("subscription_premium"));

            Assert.Equal(new[] { Response.InternalError, Response.InternalError }, answers);
            var restored = true;
            container.Resolve<IStoreProvider>().Restore(r => restored = r);
            Assert.False(restored);
        }
    }
}
