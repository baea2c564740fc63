using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Construct.Model;
using Game.Tests.Quests;
using Host;
using InteractableInterface.StandartView;
using Markers;
using Markers.Models;
using Quests;
using Other;
using Save.Models;
using Survival.Activities;
using Construct.Replace.View;
using Survival.Components;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.Other;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.IslandDrop;
using Survival.Islands.ResOnIsland.Model;
using Survival.Islands.View.Windows.View;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.Map;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using static Game.Tests.UiActions;

namespace Game.Tests.World
{
    public class WorldTests
    {
        [Fact]
        public void TheWorldClockTurnsDayToNightAtHalfADayAndASavedTimeSetsItBack()
        {
            var observers = new Observer.ObserverManager(new LoadLevelManager.Signals.UnloadLevel());
            var day = ScriptableObject.CreateInstance<WorldTime>();
            day.SecondsInDay = 10f;
            var clock = new WorldTimeManager(observers, day);
            var state = observers.GetObserver<Other.Enums.DayState>("Day");
            Assert.Equal(Other.Enums.DayState.Day, state.Value);
            clock.AddDay(0.5f);
            Assert.Equal(Other.Enums.DayState.Night, state.Value);
            Assert.Equal(5f, observers.GetObserver<float>("WorldTime").Value);
            clock.SetTime(new PlayerJson { CurrentWorldTime = 12f });
            Assert.Equal(Other.Enums.DayState.Day, state.Value);
        }

        [Fact]
        public void TripsFollowTheAnchorChainAndOnlyOpenPlacesCountVisits()
        {
            var trips = ScriptableObject.CreateInstance<AnchorsTrip>();
            JsonUtility.FromJsonOverwrite(@"{""_anchors"":[{""Anchor"":1,""To"":2,""Time"":10},
                {""Anchor"":2,""To"":3,""Time"":20},{""Anchor"":2,""To"":4,""Time"":5}]}", trips);
            Assert.Equal(new[] { 1, 2, 3 }, trips.GetTrace(1, 3));
            Assert.Equal(30, trips.GetTime(1, 3));
            Assert.Equal(new[] { 3, 2, 1 }, trips.GetTrace(3, 1));
            Assert.Equal(15, trips.GetTime(4, 1));
            var standing = new TripModel(4);
            Assert.Equal(4, standing.Start);
            Assert.Equal(4, standing.End);
            Assert.Equal(1f, standing.Progress);

            var places = new AvailablePlaces(new List<PlaceIndex> { new PlaceIndex(new Index(1, 1)), new PlaceIndex(new Index(2, 1), false) });
            Assert.True(places.VisitIsland(new Index(1, 1)));
            Assert.False(places.VisitIsland(new Index(2, 1)));
            Assert.Equal(0, places.GetIsland(new Index(2, 1)).VisitCount);
            places.SetIslandOpen(new Index(2, 1));
            places.SetIslandOpen(new Index(3, 1));
            Assert.True(places.IslandIsOpen(new Index(2, 1)));
            Assert.True(places.IslandIsOpen(new Index(3, 1)));

            places.AddAnchor(new PlaceInt(1));
            places.AddRegion(new PlaceInt(1, false));
            Assert.False(places.VisitAnchor(1, 1));
            Assert.Equal(new[] { 1 }, places.GetVisitedAnchors());
            Assert.Empty(places.GetOpenRegions());
            places.SetRegionOpen(1);
            Assert.True(places.VisitAnchor(1, 1));
            Assert.Equal(new[] { 1 }, places.GetOpenRegions());
        }

        [Fact]
        public void AnIslandGivesItsResourcesDropsAndPlacesWithFallbacks()
        {
            var res = ScriptableObject.CreateInstance<ResOnIslandData>();
            JsonUtility.FromJsonOverwrite(@"{""_res"":[{""IslandIndex"":""1.1"",""ShowItems"":[""Copper""],""Resources"":[
                {""Type"":5,""HitsForTake"":3,""Tools"":""Pickaxe"",""Drops"":[{""Item"":""Copper"",""Min"":2,""Max"":3,""Probality"":1}]}]}]}", res);
            var copper = res.GetResForIsland("1.1").Single();
            Assert.Equal(ResType.Copper, copper.Type);
            var drop = copper.GetRandomRes();
            Assert.Equal("Copper", drop.Item);
            Assert.InRange(drop.Quantity, 2, 3);
            Assert.Empty(res.GetResForIsland("9.9"));
            Assert.Equal(new[] { "Copper" }, res.GetShowInWindowResForIsland("1.1"));
            Assert.Equal(new[] { "Fern", "Reed", "Copper", "Sulfur" }, res.GetShowInWindowResForIsland("9.9"));

            var drops = ScriptableObject.CreateInstance<IslandDropData>();
            JsonUtility.FromJsonOverwrite(@"{""_list"":[{""IslandIndex"":""1.1"",""Res"":[{""ResType"":3,""ResAmount"":4},{""ResType"":5,""ResAmount"":2}],""DropContainers"":[]}]}", drops);
            Assert.Equal(2, drops.GetMaxResByType("1.1", ResType.Copper));
            Assert.Equal(4, drops.GetMaxResByType("1.1", ResType.Stone));
            Assert.Equal(4, drops.GetMaxResByType("2.1", ResType.Water));

            var environment = ScriptableObject.CreateInstance<IslandsEnvironmentObjects>();
            JsonUtility.FromJsonOverwrite(@"{""_maxPlaces"":[{""ForIsland"":4,""MaxEnemy"":1,""MaxTrash"":2,""MaxContainer"":3}],""_trashes"":[]}", environment);
            Assert.Equal(3, environment.GetMaxContainerPlacesForIsland(IslandTypes.Bunker));
            Assert.Equal(2, environment.GetMaxTrashPlacesForIsland(IslandTypes.Bunker));
            Assert.Equal(0, environment.GetMaxEnemiesPlacesForIsland(IslandTypes.Small));
        }

        // The HUD's markers, and a tap on one.
        internal static List<Marker> Markers() => Field<List<Marker>>(Object.FindObjectOfType<UIHudMarkerView>(true), "_markers");

        internal static void Tap(Marker marker)
        {
            var panels = Field<Dictionary<string, UIMarkerPanel>>(Object.FindObjectOfType<UIHudMarkerView>(true), "_objects");
            panels[marker.Uid].GetComponent<UISimpleButton>().OnPointerClick(null);
            GameHost.Run(0.3f);
            Player.PlayerTests.CloseAlerts(); // a need's alert that showed meanwhile hides the window that the tap opened; closed, the window shows again
        }

        // A tap on a point of the global map, where its camera shows it.
        internal static void TapOnTheMap(UIMapButton button)
        {
            Input.mousePosition = Object.FindObjectOfType<MapWindowView01>().GetCamera().WorldToScreenPoint(button.transform.position);
            Input.MouseButtonsHeld.Add(0);
            GameHost.Run(0.1f);
            Input.MouseButtonsHeld.Remove(0);
            GameHost.Run(0.3f);
        }

        // The HUD's crafting button, the recipe's slot, its study if it has none yet (its time runs on the clock), its craft button;
        // the game turns the player to the nearest free place, where he builds (again if a need's alert cut the build off).
        internal static void CraftAndPlace(string recipe)
        {
            var built = Object.FindObjectsOfType<ConstructionInstance>().Length;
            for (var i = 0; i < 2 && Object.FindObjectsOfType<ConstructionInstance>().Length == built; i++) CraftAndBuild(recipe);
            Assert.Equal(built + 1, Object.FindObjectsOfType<ConstructionInstance>().Length);
        }

        private static void CraftAndBuild(string recipe)
        {
            Player.PlayerTests.CloseAlerts(); // a need's alert that shows meanwhile hides the crafting window; closed, the window shows again
            GameHost.Run(0.3f);
            var hud = Object.FindObjectOfType<UIHudControlsPanel>();
            if (hud != null) Click(hud, "_craftingButton");
            GameHost.Run(0.3f);
            var recipes = Object.FindObjectOfType<UICraftRecipesStudiedPanel>();
            if (recipes == null) return;
            recipes.GetComponentsInChildren<UICraftRecipeStudiedSlot>()
                .Single(s => s.GetComponent<InteractableComponent>().ComponentUid == recipe).OnPointerClick(null);
            GameHost.Run(0.2f);
            var info = Object.FindObjectOfType<UICraftStudiedInfoPanel>();
            if (info == null) return;
            if (Field<UISimpleButton>(info, "_study").gameObject.activeInHierarchy)
            {
                Click(info, "_study");
                Thread.Sleep(1000);
                GameHost.Run(1.1f);
            }

            Click(info, "_craft");
            GameHost.Run(1f);
            Crafting.CraftingTests.Build();
        }

        // From Play: the first quest's thatch (two barrels hooked), then the Radar that the second quest asks for (its first one free, as the tutorial's station).
        internal static DiContainer PlayToTheRadar()
        {
            var c = QuestsTests.StartGame();
            Inventory.PickupsTests.HookABarrel();
            Inventory.PickupsTests.HookABarrel();
            GameHost.Run(1f);
            CraftAndPlace("Radar");
            Click(Object.FindObjectOfType<UIAlertPopup>(), "_okButton"); // BuildRadar
            GameHost.Run(3f); // Quest8 starts, and turns the player to the island (the action button's hook now flies past the barrels: a tap on one turns him to it)
            return c;
        }

        // ... then the Boat that Quest8 asks for (free, as its tutorial station), and the swim to island 1.1 from its HUD marker.
        internal static DiContainer PlayToTheIsland()
        {
            var c = PlayToTheRadar();
            CraftAndPlace("Boat");
            SwimToTheIsland(c, "1.1");
            return c;
        }

        // As a player goes to an island: the look pad turned to it till the action button offers it (the Island activity, by the island's barrier), whose press opens its swim window.
        internal static SwimToIslandWindow LookAtTheIsland(DiContainer c, string island)
        {
            var activities = c.Resolve<Survival.Activities.ActivityController>();
            var target = c.Resolve<IslandsGenerator>().IslandManagers.Single(i => i.GetModel().Index.GetUid() == island).Island.transform.position;
            SwimToIslandWindow swim = null;
            for (var i = 0; i < 3 && swim == null; i++) // again where an alert that showed meanwhile closed it
            {
                Player.PlayerTests.CloseAlerts();
                GameHost.Run(0.3f);
                Enemies.EnemiesTests.TurnTo(target, () => activities.GetActiveIcons()[0] == "function_icon_09");
                Assert.Equal("function_icon_09", activities.GetActiveIcons()[0]);
                Player.PlayerTests.CloseAlerts();
                var button = Field<UIControlButton[]>(Object.FindObjectOfType<UIHudControlsPanel>(), "_actionButtons")[0];
                button.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
                button.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null));
                GameHost.Run(0.3f);
                swim = Object.FindObjectOfType<SwimToIslandWindow>();
            }
            Assert.True(swim.gameObject.activeInHierarchy);
            return swim;
        }

        // ... and its swim window's ok: the swim takes its island's time (IslandRequired).
        internal static void SwimToTheIsland(DiContainer c, string island)
        {
            Click(LookAtTheIsland(c, island), "_ok");
            for (var i = 0; i < 400 && c.Resolve<JourneyManager>().GetPlayerPosition() != Position.Island; i++) GameHost.Run(0.05f);
            Assert.Equal(Position.Island, c.Resolve<JourneyManager>().GetPlayerPosition());
        }

        // The HUD's map button on an island asks to go back to the raft.
        internal static void BackToTheRaft(DiContainer c)
        {
            Player.PlayerTests.CloseAlerts();
            Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_mapButton");
            GameHost.Run(0.2f);
            Click(Object.FindObjectOfType<UIBackToRaftPopup>(), "_ok");
            GameHost.Run(2f);
        }

        [Fact]
        public void TheRadarsRecipeOpensARegionThenTheGlobalMapSailsToItsAnchorInTimeKeepsThePlaceAfterARestartAndItsIsland23sSpidersBiteThePlayerWhoLandsThere()
        {
            using (new TempDataPath())
            {
                // the global map opens once the player has come back from his first island
                var c = PlayToTheIsland();
                BackToTheRaft(c);
                var map = c.Resolve<GlobalMapManager>();
                Assert.Equal(Position.Anchor, map.GetPlayerState());
                Assert.Equal(new[] { 1 }, map.GetAvailableAnchors());
                Assert.Equal(new[] { 2 }, map.GetAvailableToDiscoverRegions());

                // the radar's marker opens it: its one recipe is the region to discover, made of a fish (the first quest's reward)
                Tap(Markers().Single(m => m.Uid.StartsWith("station") && ((StationMarker)m).Instance.Name == "Radar"));
                Object.FindObjectOfType<UIRecipesUpgradablePanel>().GetComponentsInChildren<UIRecipeUpgradableSlot>(true).Single().OnPointerClick(null);
                var view = Object.FindObjectOfType<UIStationUpgradablePanel>();
                Click(Field(view, "_resultDisplay"), "_cook");
                Thread.Sleep(1000); // its time (1 s in the data) runs on the clock
                GameHost.Run(0.3f);
                Click(((System.Array)Field(Field(view, "_progressDisplay"), "_slots")).GetValue(0), "_take");
                GameHost.Run(0.5f);
                Assert.Equal(new[] { 1, 2 }, map.GetAvailableAnchors());

                // the global map opens on it: a tap on anchor 2's point, its window's swim button
                Assert.Contains(Object.FindObjectsOfType<MapComplexView>(), m => m.gameObject.activeInHierarchy);
                var path = Field<PathOnMap>(c.Resolve<MapIslandGenerator>(), "_path");
                TapOnTheMap(Field<GameObject[]>(path, "_placesOnPath").Select(p => p.GetComponentInChildren<AnchorViewUid>(true)).Single(a => a.Anchor == 2).GetComponent<UIMapButton>());
                Click(Object.FindObjectOfType<AnchorSwimWindow>(), "_ok");
                Assert.Equal(Position.ToAnchor, map.GetPlayerState());
                GameHost.Run(30f);
                var trip = map.GetCurrentAnchor();
                Assert.Equal(1, trip.Start);
                Assert.InRange(trip.Progress, 0.4f, 0.6f);

                GameHost.Run(31f);
                Assert.Equal(Position.Anchor, map.GetPlayerState());
                Assert.Equal(2, map.GetCurrentAnchor().End);
                Assert.Equal(new[] { 1, 2 }, map.GetVisitedAnchors());
                Assert.True(map.IsIslandAvailable(new Index(3, 2)));

                Engine.Reset();
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                c = Object.FindObjectOfType<SceneContext>().Container;
                map = c.Resolve<GlobalMapManager>();
                Assert.Equal(Position.Anchor, map.GetPlayerState());
                Assert.Equal(2, map.GetCurrentAnchor().End);

                // island 2.3 by anchor 2 (IslandsSystem; the prefab data/Resources/Islands/Big): he swims there and lands on its ground
                GameHost.Run(6f); // a press in the load's first seconds opens no swim window
                SwimToTheIsland(c, "2.3");
                GameHost.Run(1f);
                var player = Object.FindObjectOfType<Survival.Views.Movement>().transform;
                var island = c.Resolve<IslandsGenerator>().IslandManagers.Single(i => i.GetModel().Index.GetUid() == "2.3").IslandView.Island;
                Assert.True(Physics.Raycast(player.position, Vector3.down, out var ground, 2f, LayerMask.GetMask("Island")));
                Assert.Equal(island.transform.Find("Ground"), ground.transform);

                // its two spiders (EnemiesOnIslands) wait ahead; he walks up to the nearer, and it bites
                var spiders = c.Resolve<Survival.Ai.Enemy.EnemyFabric>().GetManagers().Values.Where(e => e.GetObject.name == "Spider").Select(e => e.GetObject.transform).ToList();
                Assert.Equal(2, spiders.Count);
                var spider = spiders.OrderBy(s => Vector3.Distance(s.position, player.position)).First();
                var bites = new List<string>();
                c.Resolve<Survival.Signals.Damage>().Listen((uid, damage) => bites.Add(uid));
                Player.PlayerTests.CloseAlerts();
                Enemies.EnemiesTests.WalkUpTo(spider, 1.2f, 5f);
                GameHost.Run(2f);
                Assert.Contains("Spider", bites);
            }
        }

        [Fact]
        public void ABuiltRadarShowsIsland11WhereThePlayerSwimsMeetsItsCharactersAndFromWhichHeComesBackToTheGlobalMap()
        {
            using (new TempDataPath())
            {
                var c = PlayToTheRadar();
                var islands = c.Resolve<IslandsGenerator>().IslandManagers;
                Assert.Equal(new[] { "1.1", "1.2" }, islands.Select(i => i.GetModel().Index.GetUid()));
                // where the map's island point lies from anchor 1 (data/Resources/Map/MapIslandGenerator, its IslandPositions)
                Assert.InRange(Vector3.Distance(new Vector3(240f, 0f, 320f), islands[0].Island.transform.position), 0f, 0.01f);
                var quests = c.Resolve<QuestManager>();
                Assert.Equal("Quest8", Assert.Single(quests.Started).Uid);

                // the Boat, then the island's marker: its swim window asks 10 water (thirst falls 1 in 4 s: a window for want of water is out of a short test's reach)
                CraftAndPlace("Boat");
                var thirst = c.Resolve<Survival.Scales.Interfaces.ICharacteristicManager>().GetCharacteristic("Thirst");
                var swim = LookAtTheIsland(c, "1.1");
                Assert.Equal("10", ((UnityEngine.UI.Text)Field(swim, "_water")).text);
                var water = thirst.Value;
                Click(swim, "_ok");
                Assert.Equal(water - 10, thirst.Value);
                var journey = c.Resolve<JourneyManager>();
                GameHost.Run(1f);
                Assert.Equal(Position.ToIsland, journey.GetPlayerPosition());
                GameHost.Run(3f);
                Assert.Equal(Position.Island, journey.GetPlayerPosition());
                var spawn = islands[0].IslandView.Island.PlayerSpawn.position; // the island prefab data/Resources/Islands/Small
                var player = c.Resolve<Survival.Controllers.MovementController>().GetPosition();
                Assert.InRange(Vector2.Distance(new Vector2(spawn.x, spawn.z), new Vector2(player.x, player.z)), 0f, 0.01f);
                Assert.Equal("Quest12", Assert.Single(quests.Started).Uid); // Quest8 asked for the boat and the island

                // its crab (EnemiesOnIslands) by its trash, its reed (ResOnIslandData), gathered with empty hands
                Assert.Equal("Log", islands[0].GetModel().Trash.Single().Uid);
                Assert.Equal("Crab", islands[0].GetModel().Enemies.Single().Uid);
                var reed = Object.FindObjectsOfType<Survival.Islands.ResOnIsland.ResOnIslandComponentMarker>().Single(r => r.Type == ResType.Reed);
                var belt = c.Resolve<Containers.Controllers.StackContainer>();
                var thatch = belt.Count("Thatch");
                Tap(Markers().Single(m => m.Uid == reed.gameObject.GetInstanceID().ToString())); // the player walks up to it
                GameHost.Run(5f);
                Assert.Equal(thatch + 2, belt.Count("Thatch"));

                // its characters (the island prefab) with their markers: the fisherman's gives two fish
                var interactions = c.Resolve<InteractionObjects.InteractionManager>();
                Assert.Equal(new[] { "Fisherman", "Trader", "Gate" }, interactions.MyComponents.Select(i => i.Uid));
                Tap(Markers().Single(m => m.SupportUid == "Fisherman"));
                Assert.Equal(2, interactions.Items["Fish"]);
                Crafting.CraftingTests.Close();

                // back on the raft the map button opens the global map, Quest12 having started
                BackToTheRaft(c);
                Assert.Equal(Position.Anchor, journey.GetPlayerPosition());
                Assert.InRange(c.Resolve<Survival.Controllers.MovementController>().GetPosition().y, 0f, 1f); // he stands on the raft shown again
                Assert.Null(GameObject.Find("Log(Clone)")); // the island left behind is made anew
                Assert.Equal("Quest13", Assert.Single(quests.Started).Uid);

                // island 1.2 opens as Quest13 starts (IslandsSystem): he swims there, where its prefab (data/Resources/Islands/Medium) is his ground, and back
                SwimToTheIsland(c, "1.2");
                GameHost.Run(1f);
                var medium = c.Resolve<IslandsGenerator>().IslandManagers.Single(i => i.GetModel().Index.GetUid() == "1.2").IslandView.Island;
                Assert.True(Physics.Raycast(c.Resolve<Survival.Controllers.MovementController>().GetPosition(), Vector3.down, out var ground, 2f, LayerMask.GetMask("Island")));
                Assert.Equal(medium.transform.Find("Ground"), ground.transform);
                Assert.StartsWith("Medium", medium.name);
                BackToTheRaft(c);
                Click(Object.FindObjectOfType<UIHudControlsPanel>(), "_mapButton");
                GameHost.Run(0.5f);
                Assert.True(Object.FindObjectOfType<MapComplexView>().gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void Island11sBoxesStandEachAtItsOwnPlaceAndAnItemLyingOnItIsTappedIntoTheBelt()
        {
            using (new TempDataPath())
            {
                // its four boxes (IslandDropData) around the player's landing, each at a place of its own (the island prefab data/Resources/Islands/Small)
                var c = PlayToTheIsland();
                var boxes = Object.FindObjectsOfType<DropContainers01.DropContainerComponent>().Where(d => d.name.EndsWith("(Clone)")).Select(d => d.transform.position).ToList();
                Assert.Equal(4, boxes.Count);
                Assert.All(boxes, a => Assert.Single(boxes, b => Vector3.Distance(a, b) < 1f));

                // up to seven of its eight places get a lying item (DropPrefabs' resources), none at one arrival in eight: then he goes back and comes again
                PickableComponent[] Lying() => Object.FindObjectsOfType<PickableComponent>().Where(p => p.name.EndsWith("OnIsland")).ToArray();
                for (var i = 0; i < 3 && Lying().Length == 0; i++)
                {
                    BackToTheRaft(c);
                    SwimToTheIsland(c, "1.1");
                }

                // its HUD marker picks it up: the thatch it holds goes into the belt, and it leaves the island with its marker
                var lying = Lying();
                var belt = c.Resolve<Containers.Controllers.StackContainer>();
                var thatch = belt.Count("Thatch");
                Tap(Markers().Single(m => m.Uid == lying[0].GetInstanceID().ToString()));
                Assert.Equal(thatch + 2, belt.Count("Thatch"));
                Assert.Equal(lying.Length - 1, Lying().Length);
                Assert.DoesNotContain(Markers(), m => m.Uid == lying[0].GetInstanceID().ToString());
            }
        }

        [Fact]
        public void AMapEventRollsDistinctRewardsFromItsLocationAndIsKeptOnceStarted()
        {
            using (new TempDataPath())
            {
                // no view of the build starts an event: EventPanelManager is bound only by MapInstaller.InstallGui, which nothing calls
                var data = new Acme.Cloud.DataService.MockDataService();
                var items = Engine.LoadAsset<Things.Models.Items>();
                var player = new Survival.Controllers.PlayerManager(data, items, new Containers.Controllers.ContainersFactory(items));
                player.Create();
                var setting = Engine.LoadAsset<Survival.MapEvents.LocationEventsSetting>();
                var events = new Survival.MapEvents.MapEventsManager(data, setting, items, player);
                var temple = events.GetEvent("Temple");
                Assert.Equal(3, temple.Rewards.Distinct().Count());
                Assert.All(temple.Rewards, r => Assert.Contains(r, new[] { "Thatch", "Fish", "Hook", "CookedFish" }));
                Assert.Equal(new[] { 20, 30 }, temple.Required);
                Assert.Same(temple, events.GetEvent("Temple"));
                Assert.Null(events.GetEvent("Nowhere"));
                Assert.False(events.IsEventStarted());

                events.StartEvent("Temple");
                events = new Survival.MapEvents.MapEventsManager(data, setting, items, player);
                Assert.True(events.IsEventStarted());
                Assert.Equal(temple.Rewards, events.GetEvent("Temple").Rewards);
                events.FinishEvent("Temple");
                Assert.False(events.IsEventStarted());
            }
        }
    }
}
