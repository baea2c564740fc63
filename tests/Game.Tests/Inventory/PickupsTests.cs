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
using UnityEngine.EventSystems;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using ItemDb = Things.Models.Items;
using Object = UnityEngine.Object;

namespace Game.Tests.Inventory
{
    public class PickupsTests
    {
        [Fact]
        public void AResourceGivesItsItemToItsToolOnceWornOutAndGrowsBackAfterItsTime()
        {
            Engine.Reset();
            var items = ScriptableObject.CreateInstance<ItemDb>();
            items.List.Add(new Item {Uid = "Wood", StackSize = 20});
            var db = ScriptableObject.CreateInstance<ResourcesDataBase>();
            JsonUtility.FromJsonOverwrite("{\"_resources\":[{\"Uid\":\"Palm\",\"Item\":\"Wood\",\"Types\":\"Axe\",\"Min\":3,\"Max\":3,\"Refresh\":1,\"Health\":2}]}", db);
            var backpack = new ContainersFactory(items).Stack(new Storage.Settings {Uid = "Backpack", Size = 2});
            var manager = new ResourcesManager(db, backpack);

            // a palm registers itself when injected (nothing in the game ships one, nor calls Take: a rule of ResourcesManager)
            var palm = new GameObject("Palm").AddComponent<ResourcesId>();
            Engine.Fill(palm);
            JsonUtility.FromJsonOverwrite("{\"_resource\":\"Palm\"}", palm);
            var container = new DiContainer();
            container.BindInstance(manager);
            container.Inject(palm);
            var full = UiActions.Field<GameObject>(palm, "_full");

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

        // As a player at sea: waits for a barrel floating up ahead within the hook's throw, closing the alerts that show meanwhile
        // (an open one pauses the game), taps it to turn to it if asked, then presses the action button that holds the hook.
        internal static PickableComponent HookABarrel(bool tap = false)
        {
            var end = Time.time + 60f;
            PickableComponent barrel;
            while ((barrel = Object.FindObjectsOfType<PickableComponent>().FirstOrDefault(p => p.Uid == "Barrel" && Mathf.Abs(p.transform.position.x) < 1f && p.transform.position.z > 6f && p.transform.position.z < 6.5f)) == null)
            {
                Assert.True(Time.time < end, "no barrel floated by within a minute");
                Engine.Frame();
                Player.PlayerTests.CloseAlerts();
            }

            if (tap)
            {
                Enemies.EnemiesTests.Tap(barrel.transform.position);
                GameHost.Run(0.3f);
            }

            Player.PlayerTests.CloseAlerts();
            var button = UiActions.Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[0];
            button.OnPointerDown(new PointerEventData(null));
            button.OnPointerUp(new PointerEventData(null));
            GameHost.Run(5f);
            return barrel;
        }
    }
}
