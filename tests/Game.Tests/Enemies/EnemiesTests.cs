using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Acme.Gui.Signals;
using Construct;
using Construct.Controllers;
using Construct.Model;
using DamageSystem;
using DamageSystem.HealthBar;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.EnemyShark;
using DropContainers01;
using Host;
using Survival.Ai;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Models;
using Survival.Controllers;
using Survival.Activities;
using Survival.Ai.SearchPath;
using Survival.Islands.Data.Enemies;
using Survival.Ai.Raft;
using Survival.Ai.Vehicles;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Controll;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using static Game.Tests.Player.PlayerTests;
using Object = UnityEngine.Object;

namespace Game.Tests.Enemies
{
    public class EnemiesTests
    {
        [Fact]
        public void OnceTheTutorialIsDoneTheSharkSwimsToTheRaftAndBitesOffItsWeakestPart()
        {
            using (new TempDataPath())
            {
                var container = World.WorldTests.PlayToTheIsland();
                var (shark, attacked) = ToTheSharksBite(container);
                var builder = container.Resolve<Builder>();
                var raft = builder.GetConstructions();
                var target = shark._targer.GetComponent<ConstructionInstance>();
                Assert.Contains(target, raft);
                Assert.Equal("ThatchFoundation", target.Element);
                var spot = target.transform.position;
                Assert.Contains(target, builder.GetConstructions());

                // it bites for 10 s, the part goes, and it swims off
                Wait(() => attacked.Count > 1, Time.time + 12f);
                Assert.Equal(new[] { true, false }, attacked);
                Assert.DoesNotContain(target, builder.GetConstructions());
                Assert.Equal(raft.Count - 1, builder.GetConstructions().Count);
                Wait(() => Vector3.Distance(shark.GetObject.transform.position, spot) > 3f, Time.time + 6f);
                Assert.True(Vector3.Distance(shark.GetObject.transform.position, spot) > 3f);
            }
        }

        // From island 1.1 (Quest12 ends the tutorial) back on the raft, where he waits in its middle: the shark circles the raft 3..6 minutes, then swims to a thatch foundation and bites.
        private static (ManagerEnemyShark, List<bool>) ToTheSharksBite(DiContainer container, System.Action<Transform> meanwhile = null)
        {
            GameHost.Run(3f);
            World.WorldTests.BackToTheRaft(container);
            var back = Time.time;
            StandInTheMiddle(container);
            Assert.True(global::Quests.EventQuestStarter.TutorialDone);
            var attacked = new List<bool>();
            container.Resolve<SharkAttacked>().Listen(attacked.Add);
            var shark = container.Resolve<EnemyFabric>().GetManagers().Values.OfType<ManagerEnemyShark>().Single();
            Wait(() => attacked.Count > 0, back + 380f);
            Assert.InRange(Time.time - back, 180f, 380f);
            Assert.Equal(new[] { true }, attacked);
            meanwhile?.Invoke(shark._targer.transform); // while it swims to its part
            for (var end = Time.time + 10f; UiActions.Field<int>(shark, "_markerForSequence") != 2 && Time.time < end;) GameHost.Run(0.1f); // from its circle, 20 m out, till it bites
            Assert.True(Vector3.Distance(shark.GetObject.transform.position, shark._targer.transform.position) < 1.5f); // it stops within 0.8 m of the part's edge
            return (shark, attacked);
        }

        [Fact]
        public void ASpearThatHitsTheBitingSharkDrivesItOffBeforeThePartGoes()
        {
            using (new TempDataPath())
            {
                // a spear crafted on island 1.1 from the hooked barrels' thatch goes into the belt
                var container = World.WorldTests.PlayToTheIsland();
                Crafting.CraftingTests.Craft("Spear");
                Crafting.CraftingTests.Close();
                var belt = container.ResolveId<Containers.IStorage>("belt");
                var spear = System.Array.FindIndex(belt.Cells, cell => cell.Thing?.Uid.Uid == "Spear");
                Assert.True(spear >= 0);

                // back on the raft the shark goes for a part: while it swims there he steps onto a foundation beside it; as it bites he turns the look pad to it and strikes with the spear's action button
                var (shark, attacked) = ToTheSharksBite(container, part =>
                {
                    var stand = container.Resolve<Builder>().GetConstructions().Where(p => p.Element.EndsWith("Foundation") && Flat(p.transform.position - part.position) > 1f).OrderBy(p => Flat(p.transform.position - part.position)).First();
                    CloseAlerts();
                    WalkUpTo(stand.transform, 0.3f, 5f, false);
                });
                var target = shark._targer.GetComponent<ConstructionInstance>();
                var body = shark.GetObject.transform;
                var hpAtLeave = 0f; // read as it leaves: its HP comes back from then on
                container.Resolve<SharkAttacked>().Listen(a => { if (!a) hpAtLeave = UiActions.Field<float>(shark, "_currentHp"); });
                CloseAlerts();
                bool Aimed() => ((Vector2)Camera.main.WorldToScreenPoint(body.position) - new Vector2(Screen.width, Screen.height) / 2f).magnitude < 20f;
                bool Clear() => !Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out _, 3f, LayerMask.GetMask("Item")); // Pickup's reach
                TurnTo(body.position, Aimed);
                CloseAlerts();
                var button = UiActions.Field<Survival.Widgets.UI.Button.UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[spear];
                for (var end = Time.time + 8f; attacked.Count < 2 && Time.time < end;)
                {
                    CloseAlerts();
                    TurnTo(body.position, Aimed); // the look runs on a little after his turn: he aims again
                    for (var wait = Time.time + 3f; !Clear() && Time.time < wait;) GameHost.Run(0.1f); // a barrel floating in his sight would be taken instead (Pickup), cutting the strike off
                    button.OnPointerDown(new PointerEventData(null));
                    button.OnPointerUp(new PointerEventData(null));
                    for (var next = Time.time + 1f; attacked.Count < 2 && Time.time < next;) GameHost.Run(0.1f);
                }

                // its HP down to 80 % of its 300, it leaves, and the part stays
                Assert.Equal(new[] { true, false }, attacked);
                Assert.InRange(hpAtLeave, 1f, 240f);
                Assert.Contains(target, container.Resolve<Builder>().GetConstructions());
            }
        }

        // Lets time pass as a player waits on the raft, closing the thirst and health alerts as they come.
        private static void Wait(System.Func<bool> until, float end)
        {
            while (!until() && Time.time < end)
            {
                WaitAMoment();
            }
        }

        // As a player keeps out of the shark's way: he steps onto the raft's middle foundation, which the shark's bites at the edge leave under him.
        private static void StandInTheMiddle(DiContainer container)
        {
            var parts = container.Resolve<Builder>().GetConstructions().Where(p => p.Element.EndsWith("Foundation")).Select(p => p.transform).ToList();
            WalkUpTo(parts.OrderBy(p => parts.Sum(q => Flat(q.position - p.position))).First(), 0.3f, 10f, false);
        }

        // Half a second on the raft: the alerts closed, and out of the water onto the nearest foundation when the shark has bitten off the part he stood on (in the water it goes for him).
        private static void WaitAMoment()
        {
            GameHost.Run(0.5f);
            CloseAlerts();
            var player = Object.FindObjectOfType<Survival.Views.Movement>().transform;
            if (player.position.y > 0f) return;
            var part = Shop.ShopTests.Scene.Resolve<Builder>().GetConstructions().Where(p => p.Element.EndsWith("Foundation")).OrderBy(p => Flat(p.transform.position - player.position)).First().transform;
            WalkUpTo(part, 0.3f, 10f, false);
        }

        [Fact]
        public void FromPlayThePlayerSwimsToTheIslandHitsItsCrabWhichComesAtHimAndDiesIntoADropContainer()
        {
            using (new TempDataPath())
            {
                var container = World.WorldTests.PlayToTheIsland();
                var island = container.Resolve<Survival.Islands.IslandsGenerator>().IslandManagers[0];
                var player = Object.FindObjectOfType<Survival.Views.Movement>().transform;
                var crab = container.Resolve<EnemyFabric>().GetManagers().Values.Single(e => e.GetUid == island.GetModel().Enemies.Single().UniqueUid).GetObject.transform;
                Assert.True(Vector3.Distance(player.position, crab.position) > 5f); // its place lies away from the player's landing
                Crafting.CraftingTests.Craft("Spear"); // for the kill: the island's other crabs (SpawingObjectsManagerForIsland.CreateAnimals) may join a long fight with the hook
                Crafting.CraftingTests.Close();
                var spear = System.Array.FindIndex(container.ResolveId<Containers.IStorage>("belt").Cells, cell => cell.Thing?.Uid.Uid == "Spear");

                // a tap on the crab turns the player to it; he walks up with the move stick and hits it with the hook, a weapon on an island (again if it walked off)
                var panel = Object.FindObjectOfType<Survival.Views.UIView.UIHudControlsPanel>();
                var button = UiActions.Field<Survival.Widgets.UI.Button.UIControlButton[]>(panel, "_actionButtons")[0];
                for (var t = Time.time; !Object.FindObjectsOfType<UIHealthBarPanel>(true).Any(b => b.AvailableToShow) && Time.time < t + 40f; GameHost.Run(1f))
                {
                    WalkUpTo(crab, 1.2f, 20f);
                    Tap(crab.position);
                    GameHost.Run(0.3f);
                    button.OnPointerDown(new PointerEventData(null));
                    button.OnPointerUp(new PointerEventData(null));
                }
                var bar = Object.FindObjectsOfType<UIHealthBarPanel>(true).Single(b => b.AvailableToShow);
                Assert.Equal(29f / 30f, bar.GetComponentInChildren<UnityEngine.UI.Slider>(true).value, 3); // the hook's 1 of the crab's 30

                // the hit crab goes for the player: he backs off and it follows him
                panel.MoveTouchpad.OnPointerDown(new PointerEventData(null));
                panel.MoveTouchpad.OnDrag(new PointerEventData(null) { position = Vector2.down * 100f });
                GameHost.Run(1f);
                panel.MoveTouchpad.OnPointerUp(new PointerEventData(null));
                Assert.True(Vector3.Distance(player.position, crab.position) > 3f);
                GameHost.Run(5f);
                Assert.True(Vector3.Distance(player.position, crab.position) < 1.6f);

                // where it stops by him it reaches him (its AttackRange): it bites him as he stands still
                var health = container.Resolve<Survival.Models.PlayerStatus>().Health;
                var before = health.Value;
                GameHost.Run(2f);
                Assert.True(health.Value < before);

                // he taps it and strikes it with the spear till it dies: it becomes a drop container and gives its experience
                var experience = new List<int>();
                container.Resolve<AddExpirience>().Listen(experience.Add);
                var drop = crab.GetComponent<DropContainerComponent>();
                button = UiActions.Field<Survival.Widgets.UI.Button.UIControlButton[]>(panel, "_actionButtons")[spear];
                for (var t = Time.time; !drop.enabled && Time.time < t + 10f; GameHost.Run(1f))
                {
                    CloseAlerts(); // its bites bring up the health alert
                    Tap(crab.position);
                    button.OnPointerDown(new PointerEventData(null));
                    button.OnPointerUp(new PointerEventData(null));
                }
                Assert.True(drop.enabled);
                Assert.Contains(5, experience); // the crab's 5
            }
        }

        private static float Flat(Vector3 offset) => new Vector2(offset.x, offset.z).magnitude;

        // As a player walks up to a target: the move stick ahead while he taps it in sight to face it (or, with no tap, while it lies ahead), else the look pad turned towards it.
        internal static void WalkUpTo(Transform target, float reach, float seconds, bool tap = true)
        {
            var panel = Object.FindObjectOfType<UIHudControlsPanel>();
            var player = Object.FindObjectOfType<Survival.Views.Movement>().transform;
            for (var end = Time.time + seconds; Flat(player.position - target.position) > reach && Time.time < end; Engine.Frame())
            {
                var screen = Camera.main.WorldToScreenPoint(target.position);
                var to = target.position - player.position;
                if (tap ? screen.z > 0f && new Rect(0f, 0f, Screen.width, Screen.height).Contains(screen) : Vector3.Dot(player.forward, new Vector3(to.x, 0f, to.z).normalized) > 0.98f)
                {
                    panel.LookTouchpad.OnEndDrag(null);
                    if (tap) Tap(target.position);
                    panel.MoveTouchpad.OnPointerDown(new PointerEventData(null));
                    panel.MoveTouchpad.OnDrag(new PointerEventData(null) { position = Vector2.up * 100f });
                    continue;
                }

                panel.MoveTouchpad.OnPointerUp(new PointerEventData(null));
                var turn = tap && screen.z > 0f ? ((Vector2)screen - new Vector2(Screen.width, Screen.height) / 2f).normalized : new Vector2(Vector3.Cross(player.forward, to).y, 0f);
                panel.LookTouchpad.OnDrag(new PointerEventData(null) { delta = turn.normalized * 20f });
            }
            panel.MoveTouchpad.OnPointerUp(new PointerEventData(null));
            panel.LookTouchpad.OnEndDrag(null);
        }

        // As a player turns the look pad towards a point till the condition holds: towards where the screen shows it, else sideways to it.
        internal static void TurnTo(Vector3 point, System.Func<bool> until, float seconds = 10f)
        {
            var panel = Object.FindObjectOfType<UIHudControlsPanel>();
            var player = Object.FindObjectOfType<Survival.Views.Movement>().transform;
            for (var end = Time.time + seconds; !until() && Time.time < end; Engine.Frame())
            {
                CloseAlerts(); // an alert that shows meanwhile stops the look
                var screen = Camera.main.WorldToScreenPoint(point);
                var turn = screen.z > 0f ? (Vector2)screen - new Vector2(Screen.width, Screen.height) / 2f : new Vector2(Vector3.Cross(player.forward, point - player.position).y, 0f);
                panel.LookTouchpad.OnDrag(new PointerEventData(null) { delta = turn.normalized * (screen.z > 0f ? Mathf.Min(20f, turn.magnitude / 10f) : 20f) }); // slower near it: a full step (2°) passes over it
            }
            panel.LookTouchpad.OnEndDrag(null);
        }

        // A tap on the screen where the main camera shows the point.
        internal static void Tap(Vector3 point)
        {
            var screen = (Vector2)Camera.main.WorldToScreenPoint(point);
            Object.FindObjectOfType<UIGameWorldRaycast>().OnPointerClick(new PointerEventData(null) { position = screen, pressPosition = screen });
        }

        [Fact]
        public void ABigRaftBringsZombiesAlongTheRaftDropsThemAndSailsAway()
        {
            using (new TempDataPath())
            {
                // from Play to island 1.1 (Quest12 ends the tutorial) and back; dublons from the bank for the stations' speed-ups
                var container = World.WorldTests.PlayToTheIsland();
                GameHost.Run(3f);
                World.WorldTests.BackToTheRaft(container);
                StandInTheMiddle(container);
                Shop.ShopTests.TakeFreeDublons(5);
                var builder = container.Resolve<Builder>();
                var status = container.Resolve<Survival.Models.PlayerStatus>();

                // hooked barrels' thatch makes a rain catcher and a bonfire, the rest and their fish kept for them
                var stack = container.Resolve<Containers.Controllers.StackContainer>();
                for (var i = 0; i < 30 && stack.Count(new Things.Models.ThingType("Thatch")) < 12; i++) Inventory.PickupsTests.HookABarrel(true);
                CloseAlerts();
                Crafting.CraftingTests.CraftAndPlace("RainCatcher", 0);
                CloseAlerts();
                Crafting.CraftingTests.CraftAndPlace("Bonfire", 0);

                // he waits on the raft, drinking the rain catcher's water when thirsty and eating a cooked fish when hungry (not while a shark bites the raft), till the big raft comes
                var arrived = new List<int>();
                container.Resolve<VehicleArrivedToPoint>().Listen((uid, point) => arrived.Add(point));
                var vehicles = container.Resolve<VehiclesSpawingManager>();
                var shark = false;
                container.Resolve<SharkAttacked>().Listen(on => shark = on);
                while (!vehicles.IsVehicleAlreadyInGame("BigRaft") && Time.time < 900f)
                {
                    Wait(() => vehicles.IsVehicleAlreadyInGame("BigRaft") || !shark && (status.Thirst.Value <= 25 || status.Hunger.Value <= 25), 900f);
                    if (!shark && status.Thirst.Value <= 25) Drink(container);
                    if (!shark && status.Hunger.Value <= 25) Eat(container); // a shark's attack hides the stations' markers (UIHudMarkerView)
                }

                // the big raft with two zombie commandos aboard
                Assert.True(vehicles.IsVehicleAlreadyInGame("BigRaft"));
                var zombies = container.Resolve<EnemyFabric>().GetManagers().Values.Where(e => e.GetObject.name == "ZombieCommandoOnRaft").OrderBy(e => e.GetUid).Select(e => e.GetObject).ToList();
                Assert.Equal(2, zombies.Count);
                var model = GameObject.Find("Vehicles").transform.GetChild(0);
                GameHost.Run(3f);
                Assert.Equal(model.position + new Vector3(-0.5f, 0.5f, 0f), zombies[0].transform.position);

                // slow along the raft, each zombie left at its point while the big raft waits 6 s (a player closes the alerts that pause it), then off and sunk
                float still = 0f, longest = 0f, end = Time.time + 150f;
                for (var last = model.position; model && !arrived.Contains(7) && Time.time < end; WaitAMoment())
                {
                    still = model.position == last ? still + 0.5f : 0f;
                    longest = Mathf.Max(longest, still);
                    last = model.position;
                    if (arrived.Contains(5)) Assert.All(zombies, z => Assert.True(Vector3.Distance(z.transform.position, model.position) > 1f));
                }
                Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, arrived);
                Assert.InRange(longest, 5.5f, 7f);
                GameHost.Run(0.5f);
                Assert.False(model);
                Assert.False(vehicles.IsVehicleAlreadyInGame("BigRaft"));
                Assert.All(zombies, z => Assert.True(z.transform.position.x > -5f - builder.GetRecommenedDistance())); // left in the water beside the raft
            }
        }

        // The stations take their ingredients from the backpack: the belt's are dragged there unless it holds some.
        private static Containers.IStorage ToBackpack(DiContainer c, string thing)
        {
            var backpack = c.ResolveId<Containers.IStorage>("backpack");
            return backpack.Cells.Any(cell => cell.Thing?.Uid.Uid == thing) ? backpack : Crafting.CraftingTests.ToBackpack(c, thing);
        }

        // The rain catcher's window: a thatch from the backpack made into water, sped up for dublons and taken, which he drinks.
        internal static void Drink(DiContainer c)
        {
            CloseAlerts();
            ToBackpack(c, "Thatch");
            CloseAlerts();
            World.WorldTests.Tap(World.WorldTests.Markers().Single(m => m is Markers.Models.StationMarker s && s.Instance.Name == "RainCatcher"));
            var view = c.Resolve<Survival.Views.UIPanels.UIStationUpgradablePanel>();
            c.Resolve<UIRecipesUpgradablePanel>().GetComponentsInChildren<UIRecipeUpgradableSlot>(true).Single().OnPointerClick(null);
            UiActions.Click(UiActions.Field(view, "_resultDisplay"), "_cook");
            var slot = UiActions.Field<System.Array>(UiActions.Field(view, "_progressDisplay"), "_slots").GetValue(0);
            UiActions.Click(slot, "_speedUp");
            UiActions.Click(Object.FindObjectOfType<SpeedUpPopup>(), "_dublonsButton");
            UiActions.Click(slot, "_take");
            UiActions.Click(Object.FindObjectOfType<Survival.Views.UICraftUpgradableView>(), "_close");
            GameHost.Run(0.3f);
        }

        // The bonfire's window: a fish from the backpack cooked, sped up for dublons and taken; tapped on the belt, its food window's use button eats it.
        private static void Eat(DiContainer c)
        {
            CloseAlerts();
            var backpack = ToBackpack(c, "Fish");
            CloseAlerts();
            CookAFish(backpack);
            CloseAlerts();
            EatACookedFish(c);
        }

        [Fact]
        public void AnIslandGetsEachOfItsEnemyKindsAtMostOnceWithinItsBounds()
        {
            var islands = ScriptableObject.CreateInstance<EnemiesOnIslands>();
            JsonUtility.FromJsonOverwrite(@"{""_eoi"":[{""Index"":{""Archipelago"":1,""Island"":2},""Min"":1,""Max"":2,""Enemies"":[
                {""Index"":{""Uid"":""Spider"",""Level"":1},""Min"":2,""Max"":2,""Chance"":3},
                {""Index"":{""Uid"":""Crab"",""Level"":1},""Min"":1,""Max"":1,""Chance"":1}]}]}", islands);

            var counts = new HashSet<string>();
            for (var seed = 0; seed < 40; seed++)
            {
                Random.InitState(seed);
                var enemies = islands.GetEnemies(new Index(2, 1)).Select(e => e.Uid).ToList();
                var spiders = enemies.Count(u => u == "Spider");
                var crabs = enemies.Count(u => u == "Crab");
                Assert.True(spiders == 0 || spiders == 2);
                Assert.InRange(crabs, 0, 1);
                Assert.InRange(spiders / 2 + crabs, 1, 2);
                counts.Add(spiders + "+" + crabs);
            }
            Assert.Contains("2+0", counts);
            Assert.Contains("2+1", counts);
            Assert.Empty(islands.GetEnemies(new Index(5, 1)));
        }

        private static ConstructionInstance Construction(string element, int x, int z)
        {
            return new GameObject(element).AddComponent<ConstructionInstance>()
                .Set(new Section { Element = element, Position = new Vector3(x, 0, z) });
        }

        [Fact]
        public void TheSharkSwimsAroundTheRaftToItsWeakestPartElseToItsTrinketsElseNowhere()
        {
            Engine.Reset();
            var wooden = new[] { Construction("WoodenFoundation", 0, 0), Construction("WoodenFoundation", 1, 0) };
            var thatch = Construction("ThatchFoundation", 2, 0);
            var anchor = Construction("Anchor", 0, 1);
            var raft = new List<ConstructionInstance>(wooden) { thatch, anchor };

            var shark = new MapShark(raft, new Vector3(-4, -1, 0));
            var path = shark.GetRealPath();
            Assert.Same(thatch.gameObject, shark.Goal);
            Assert.True(Vector3.Distance(path[path.Count - 1], thatch.Section.Position) <= 1f);
            Assert.DoesNotContain(path, p => Mathf.Abs(p.z) < 0.4f && p.x > -0.4f && p.x < 1.4f);

            raft.Remove(thatch);
            Assert.Same(anchor.gameObject, new MapShark(raft, new Vector3(-4, -1, 0)).Goal);

            raft.Remove(anchor);
            var none = new MapShark(raft, new Vector3(-4, -1, 0));
            Assert.Null(none.Goal);
            Assert.Empty(none.GetRealPath());
            Engine.Reset();
        }
    }
}
