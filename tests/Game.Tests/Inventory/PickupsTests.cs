using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Host;
using Save.Models;
using Survival.Controllers;
using Survival.Activities;
using Survival.Components;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Ux;
using Things.Enums;
using Things.Models;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using ItemDb = Things.Models.Items;
using Object = UnityEngine.Object;

namespace Game.Tests.Inventory
{
    public class PickupsTests
    {
        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        [Fact]
        public void AResourceGivesItsItemToItsToolOnceWornOutAndGrowsBackAfterItsTime()
        {
            Engine.Reset();
            var items = ScriptableObject.CreateInstance<ItemDb>();
            items.List.Add(new Item {Uid = "Wood", StackSize = 20});
            var db = ScriptableObject.CreateInstance<ResourcesDataBase>();
            Set(db, "_resources", new[] {new Resource {Uid = "Palm", Item = "Wood", Types = ThingUse.Axe, Min = 3, Max = 3, Refresh = 1, Health = 2}});
            var backpack = new ContainersFactory(items).Stack(new Storage.Settings {Uid = "Backpack", Size = 2});
            var manager = new ResourcesManager(db, backpack);

            // a palm in the scene registers itself when injected
            var palm = new GameObject("Palm").AddComponent<ResourcesId>();
            Engine.Fill(palm);
            Set(palm, "_resource", "Palm");
            var container = new DiContainer();
            container.BindInstance(manager);
            container.Inject(palm);
            var full = (GameObject) palm.GetType().GetField("_full", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(palm);

            manager.Take(palm, ThingUse.Hook);
            manager.Take(palm, ThingUse.Axe);
            Assert.Equal(0, backpack.Count(new ThingType("Wood")));
            manager.Take(palm, ThingUse.Axe);
            Assert.Equal(3, backpack.Count(new ThingType("Wood")));
            Assert.False(full.activeSelf);
            manager.Take(palm, ThingUse.Axe);
            Assert.Equal(3, backpack.Count(new ThingType("Wood")));

            var grown = Time.time + 1.1f;
            while (Time.time < grown) Engine.Frame();
            for (var i = 0; i < 10; i++) manager.Step();
            Assert.True(full.activeSelf);
            manager.Take(palm, ThingUse.Axe);
            manager.Take(palm, ThingUse.Axe);
            Assert.Equal(6, backpack.Count(new ThingType("Wood")));
        }

        [Fact]
        public void AFloatingBarrelTappedIsPickedUpIntoTheBeltAndHidden()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                container.Resolve<PlayerManager>().SaveData(new PlayerJson {Name = "Raft"});
                // the player's activities, which the HUD's ActivityController holds
                Assert.Contains(container.Resolve<List<IActivity>>(), a => a is Pickup);

                // a barrel floating by, as the pool spawns it
                var barrel = new GameObject("Barrel");
                barrel.SetActive(false);
                var pickable = barrel.AddComponent<PickableComponent>();
                pickable.Uid = "Barrel";
                container.InjectGameObject(barrel);
                barrel.SetActive(true);

                container.Resolve<DoPickup>().Fire(pickable);
                var belt = container.ResolveId<IStorage>("belt");
                Assert.Equal("Hook:1,Thatch:2,Fish:1", string.Join(",", belt.Cells.Where(c => c.Thing != null).Select(c => c.Thing.Uid.Uid + ":" + c.Quantity)));
                Assert.False(barrel.activeSelf);
            }
        }
    }
}
