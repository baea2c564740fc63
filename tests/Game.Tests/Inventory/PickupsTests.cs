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
    /// <summary>
    /// Each test builds its own item database, resource data and backpack, so no state is shared
    /// between tests.
    /// </summary>
    public class PickupsTests
    {
        [Fact]
        public void AResourceGivesItsItemToItsToolOnceWornOutAndGrowsBackAfterItsTime()
        {
            Engine.Reset();
            var items = ScriptableObject.CreateInstance<ItemDb>();
            items.List.Add(new Item {Uid = "Wood", StackSize = 20});
            var db = ScriptableObject.CreateInstance<ResourcesDataBase>();
            // The palm's data: Min and Max are both 3, so each harvest gives exactly 3 wood.
            // Health 2 means it takes two Axe hits. Refresh 1 is the time before it grows back.
            // Only Axe is named in Types.
            JsonUtility.FromJsonOverwrite("{\"_resources\":[{\"Uid\":\"Palm\",\"Item\":\"Wood\",\"Types\":\"Axe\",\"Min\":3,\"Max\":3,\"Refresh\":1,\"Health\":2}]}", db);
            // Two cells of 20 wood hold 40, well above the 6 this test collects, so a full
            // backpack never limits the counts.
            var backpack = new ContainersFactory(items).Stack(new Storage.Settings {Uid = "Backpack", Size = 2});
            var manager = new ResourcesManager(db, backpack);

            // a palm registers itself when injected (nothing in the game ships one, nor calls Take: a rule of ResourcesManager)
            var palm = new GameObject("Palm").AddComponent<ResourcesId>();
            Engine.Fill(palm);
            JsonUtility.FromJsonOverwrite("{\"_resource\":\"Palm\"}", palm);
            var container = new DiContainer();
            container.BindInstance(manager);
            container.Inject(palm);
            // _full is read by reflection, because it is the only visible sign of whether the palm
            // can be harvested.
            var full = UiActions.Field<GameObject>(palm, "_full");

            // A Hook take is not counted, because Types names only Axe. The Axe hit that follows
            // uses up one of the two health points, so it still gives nothing.
            manager.Take(palm, ThingUse.Hook);
            manager.Take(palm, ThingUse.Axe);
            Assert.Equal(0, backpack.Count(new ThingType("Wood")));
            // The second Axe hit uses up the health: Min = Max = 3, so exactly 3 wood.
            manager.Take(palm, ThingUse.Axe);
            Assert.Equal(3, backpack.Count(new ThingType("Wood")));
            Assert.False(full.activeSelf);
            // A worn-out palm gives nothing until it has grown back.
            manager.Take(palm, ThingUse.Axe);
            Assert.Equal(3, backpack.Count(new ThingType("Wood")));

            // 1.1 s is just past Refresh 1, so the wait does not depend on exactly when the timer
            // started.
            var grown = Time.time + 1.1f;
            while (Time.time < grown) Engine.Frame();
            // Growing back is checked in Step, not in the frames, so the test calls it directly.
            for (var i = 0; i < 10; i++) manager.Step();
            Assert.True(full.activeSelf);
            manager.Take(palm, ThingUse.Axe);
            manager.Take(palm, ThingUse.Axe);
            // Health is back to 2 after regrowth: two more hits give another 3, making 3 + 3 = 6.
            Assert.Equal(6, backpack.Count(new ThingType("Wood")));
        }

        [Fact]
        public void OnceTheSeasFloatingItemsAreSpentNoneFloatsByTillThePlayerComesBackFromAnIsland()
        {
            using (new TempDataPath())
            {
                // on the raft game time passes till the 25 floating items of a game (PickableSpawner.Settings, counted in the save) are spent; then none floats by
                // for the long wait he provides water: dublons from the bank for its speed-ups, and two more barrels' thatch (a tap turns him to each) for a rain catcher and its water
                var c = World.WorldTests.PlayToTheRadar();
                Shop.ShopTests.TakeFreeDublons(3);
                HookABarrel(true);
                HookABarrel(true);
                Crafting.CraftingTests.CraftAndPlace("RainCatcher", 0);
                var thirst = c.Resolve<Survival.Models.PlayerStatus>().Thirst;
                var saved = c.Resolve<Acme.Cloud.DataService.Interfaces.IDataService>();
                // Items already seen when the quota runs out go here, so that New() reports only
                // items that appeared afterwards.
                var floated = new HashSet<GameObject>();
                // ToList takes a snapshot at the moment of the call, instead of a lazy query that
                // would be evaluated later.
                IEnumerable<GameObject> New() => Object.FindObjectsOfType<PickableComponent>().Where(p => p.name.EndsWith("ActiveSpawn") && !floated.Contains(p.gameObject)).Select(p => p.gameObject).ToList();
                void Wait()
                {
                    GameHost.Run(1f);
                    Player.PlayerTests.CloseAlerts();
                    // He only drinks once thirst falls to 25 or below. Drinking runs at normal
                    // speed, and fast time resumes afterwards.
                    if (thirst.Value > 25) return;
                    Time.timeScale = 1f;
                    Enemies.EnemiesTests.Drink(c);
                    Time.timeScale = 10f;
                }
                Time.timeScale = 10f;
                // The loop body is empty; Wait() is the step. The loop ends when the saved spawn
                // count reaches MaxSpawnObjects, or after 900 s of game time.
                for (var end = Time.time + 900f; saved.GetInt("save.count.floating") < c.Resolve<PickableSpawner.Settings>().MaxSpawnObjects && Time.time < end; Wait()) { }
                floated.UnionWith(New());
                // One more minute of waiting shows that no new item appears.
                for (var end = Time.time + 60f; Time.time < end; Wait()) { }
                Time.timeScale = 1f;
                Assert.Empty(New());
                Player.PlayerTests.CloseAlerts();

                // the Boat, the swim to island 1.1 and back: the sea is renewed, and new items float by while he waits as before
                World.WorldTests.CraftAndPlace("Boat");
                World.WorldTests.SwimToTheIsland(c, "1.1");
                World.WorldTests.BackToTheRaft(c);
                // After coming back, the loop stops at the first new item, or after 60 s.
                for (var end = Time.time + 60f; !New().Any() && Time.time < end; Wait()) { }
                var pool = UiActions.Field<Dictionary<string, List<GameObject>>>(Object.FindObjectOfType<PoolManager>(), "_dictionary");
                // The message separates two failures: nothing was spawned, or items were spawned
                // but are sitting inactive in the pool.
                Assert.True(New().Any(), $"spawned {saved.GetInt("save.count.floating")}, gone in the pool {pool.Values.Sum(l => l.Count(g => !g.activeSelf))}");
            }
        }

        [Fact]
        public void AHookCastAtTheOpenSeaLandsOnItAndComesBackAndOneCastOntoTheRaftIsTooClose()
        {
            using (new TempDataPath())
            {
                // from Play the look pad turned aside from the tutorial's box: the hook flies from his hand, lands on the sea and is pulled back empty
                var c = Quests.QuestsTests.StartGame();
                Player.PlayerTests.CloseAlerts();
                var panel = Object.FindObjectOfType<UIHudControlsPanel>();
                var button = UiActions.Field<UIControlButton[]>(panel, "_actionButtons")[0];
                var hook = Object.FindObjectOfType<Survival.Drawers.HookDrawer>(true).transform;
                var thatch = c.Resolve<StackContainer>().Count(new ThingType("Thatch"));
                // He turns until his view is within 5° of +x, out over the open sea.
                Enemies.EnemiesTests.TurnTo(Vector3.right * 10f, () => Vector3.Angle(Camera.main.transform.forward, Vector3.right) < 5f);
                // A press followed by a release is one tap on the action button.
                button.OnPointerDown(new PointerEventData(null));
                button.OnPointerUp(new PointerEventData(null));
                GameHost.Run(1f);
                Assert.True(hook.gameObject.activeSelf);
                // A y below 0 means the hook is on the water, and an x past 4 means it is out
                // beyond the raft.
                Assert.True(hook.position.y < 0f && hook.position.x > 4f, hook.position.ToString());
                GameHost.Run(3f);
                Assert.False(hook.gameObject.activeSelf);
                // The thatch count is unchanged, so the hook came back empty.
                Assert.Equal(thatch, c.Resolve<StackContainer>().Count(new ThingType("Thatch")));

                // the look pad turned down to the raft beside him: the hook falls on its foundation, and the HUD says it was too close
                var deck = new Vector3(1f, -0.1f, 0f);
                Enemies.EnemiesTests.TurnTo(deck, () => Vector3.Angle(Camera.main.transform.forward, deck - Camera.main.transform.position) < 5f);
                button.OnPointerDown(new PointerEventData(null));
                button.OnPointerUp(new PointerEventData(null));
                GameHost.Run(1f);
                var text = UiActions.Field<UnityEngine.UI.Text>(Object.FindObjectOfType<Survival.Views.EventsMessage.EventsMessageView>(), "_text1");
                Assert.Equal(("Too close: throw farther", true), (text.text, text.enabled));
            }
        }

        // As a player at sea: waits for the nearest barrel floating up ahead of him to come where the hook's throw comes down (about 7 m out; its pull
        // back takes in what lies between), closing the alerts that show meanwhile
        // (an open one pauses the game), taps it to turn to it if asked, then presses the action button that holds the hook.
        internal static PickableComponent HookABarrel(bool tap = false)
        {
            var end = Time.time + 120f; // the pool spends a spawn on each barrel gone (hooked or floated off), so the sea has gaps
            var ahead = Camera.main.transform.position.z + 1f; // one nearer drifts past him while the hook is pulled back
            PickableComponent barrel;
            // The barrel must be in the lane within 1 m of x = 0, past the ahead line, and the
            // nearest such barrel. The loop keeps waiting until its z is within the half-metre
            // window from 7 to 7.5.
            while ((barrel = Object.FindObjectsOfType<PickableComponent>().Where(p => p.Uid == "Barrel" && Mathf.Abs(p.transform.position.x) < 1f && p.transform.position.z > ahead)
                .OrderBy(p => p.transform.position.z).FirstOrDefault()) == null || barrel.transform.position.z < 7f || barrel.transform.position.z > 7.5f)
            {
                Assert.True(Time.time < end, "no barrel floated by within two minutes");
                Engine.Frame();
                Player.PlayerTests.CloseAlerts();
            }

            if (tap)
            {
                Enemies.EnemiesTests.Tap(barrel.transform.position);
                GameHost.Run(0.3f);
            }

            // An alert may have opened during the tap's wait. An open alert pauses the game, so it
            // must be closed before pressing.
            Player.PlayerTests.CloseAlerts();
            var button = UiActions.Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[0];
            button.OnPointerDown(new PointerEventData(null));
            button.OnPointerUp(new PointerEventData(null));
            // 5 s covers the throw and the pull back.
            GameHost.Run(5f);
            return barrel;
        }
    }
}
