using System.Collections.Generic;
using System.Linq;
using Host;
using Other;
using Save.Models;
using Survival.Activities;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.Other;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.IslandDrop;
using Survival.Islands.ResOnIsland.Model;
using Survival.Islands.View.Windows.View;
using Survival.Map;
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
        public void TheWorldClockTurnsDayToNightAndTheNightAndMoonLightsFollow()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                var clock = container.Resolve<WorldTimeManager>();
                // lights of the scene or of a built prefab, injected as the game injects them
                var night = new GameObject("NightLight");
                night.AddComponent<NightLight>();
                var moon = new GameObject("MoonLight");
                var moonLight = moon.AddComponent<Light>();
                JsonUtility.FromJsonOverwrite(@"{""_maxLight"":0.5}", moon.AddComponent<MoonLight>());
                container.InjectGameObject(night);
                container.InjectGameObject(moon);
                GameHost.Run(0.1f);
                Assert.False(night.activeSelf);

                clock.AddDay(0.5f);
                Assert.True(night.activeSelf);
                GameHost.Run(5f);
                Assert.InRange(moonLight.intensity, 0.2f, 0.3f);
                GameHost.Run(6f);
                Assert.Equal(0.5f, moonLight.intensity, 2);

                clock.SetTime(new PlayerJson { CurrentWorldTime = 0f });
                Assert.False(night.activeSelf);
                Assert.True(moon.activeSelf);
                GameHost.Run(5f);
                Assert.InRange(moonLight.intensity, 0.2f, 0.3f);
            }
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
        public void AMapLocationComesFromItsViewByUidAndCarriesItsMarker()
        {
            Engine.Reset();
            var container = new DiContainer();
            var view = new GameObject("Temple").AddComponent<TempleLocationView>();
            Engine.Fill(view);
            container.Bind<LocationView>().WithId(view.Uid).FromInstance(view);
            container.Bind<ILocation>().WithId("Temple").To<TempleLocationController>().AsSingle();
            container.Bind<LocationFactory>().AsSingle();
            var factory = container.Resolve<LocationFactory>();

            var temple = factory.Create("Temple");
            Assert.IsType<TempleLocationController>(temple);
            Assert.Equal("Temple", temple.Uid);
            Assert.Same(temple, factory.GetLocations().Single());
            Assert.Throws<ZenjectException>(() => factory.Create("House"));

            var animator = (Animator) typeof(LocationView).GetField("_canvasAnimator",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
            temple.SetState(true);
            Assert.True(animator.GetBool("IsEnabled"));
            temple.SetState(false);
            Assert.False(animator.GetBool("IsEnabled"));

            var marker = new GameObject("Marker").AddComponent<MarkerView>();
            Engine.Fill(marker);
            marker.Set(temple);
            Assert.Equal("Temple", marker.Uid);
            Assert.Equal(temple.GetPosition() + Vector3.up * 10f, marker.transform.position);
            Engine.Reset();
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

        [Fact]
        public void TheGlobalMapOpensARegionSailsToItsAnchorInTimeAndKeepsThePlaceAfterARestart()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var map = Object.FindObjectOfType<SceneContext>().Container.Resolve<GlobalMapManager>();
                Assert.Equal(Position.Anchor, map.GetPlayerState());
                Assert.Equal(new[] { 1 }, map.GetAvailableAnchors());
                Assert.Equal(new[] { 2 }, map.GetAvailableToDiscoverRegions());

                map.SetRegionOpen(2);
                Assert.Equal(new[] { 1, 2 }, map.GetAvailableAnchors());
                map.MoveToAnchor(2);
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
                map = Object.FindObjectOfType<SceneContext>().Container.Resolve<GlobalMapManager>();
                Assert.Equal(Position.Anchor, map.GetPlayerState());
                Assert.Equal(2, map.GetCurrentAnchor().End);
            }
        }

        [Fact]
        public void TheRadarShowsTheAnchorsIslandsWhoseClickAsksForABoatThenSwimsThereToGatherAndBack()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                // an island point on the map beside anchor 1 (the map's path to its anchors is data/Resources/Map)
                var generator = Object.FindObjectOfType<SceneContext>().Container.Resolve<MapIslandGenerator>();
                var point = new GameObject("Island1").transform;
                point.SetParent(((GameObject)Field(generator, "_islandPositions")).transform, false);
                point.position = generator.GetAnchor(1) + new Vector3(3f, 4f, 0f);
                GameHost.Run(0.5f);

                var container = Object.FindObjectOfType<SceneContext>().Container;
                container.Resolve<Installers.ConstructionCreate>().Fire("Radar");
                var islands = container.Resolve<IslandsGenerator>().IslandManagers;
                Assert.Equal(new[] { "1.1", "1.2" }, islands.Select(i => i.GetModel().Index.GetUid()));
                Assert.InRange(Vector3.Distance(new Vector3(240f, 0f, 320f), islands[0].Island.transform.position), 0f, 0.01f);

                islands[0].OnIslandClick();
                Assert.True(Object.FindObjectOfType<IslandConditionsView>().gameObject.activeInHierarchy);
                container.Resolve<Acme.Gui.Signals.OnBack>().Fire();
                var builder = container.Resolve<Construct.Controllers.Builder>();
                builder.Create(container.Resolve<Construct.Model.Constructions>().Find("Boat"), Construct.Air.Center, Vector3.zero, Quaternion.identity); 
                islands[0].OnIslandClick();
                var swim = Object.FindObjectOfType<SwimToIslandWindow>();
                Assert.True(swim.gameObject.activeInHierarchy);
                Assert.Equal("10", ((UnityEngine.UI.Text)Field(swim, "_water")).text);

                var journey = container.Resolve<JourneyManager>();
                var characteristics = container.Resolve<Survival.Scales.Interfaces.ICharacteristicManager>();
                var thirst = characteristics.GetCharacteristic("Thirst");
                var water = thirst.Value;
                // with less water than the trip's 10 the swim window sends the player to get water first
                characteristics.Change("Thirst", new Survival.Scales.ChangesData(Survival.Scales.DataBase.EffectType.down, int.MinValue, (int)water - 5));
                Click(swim, "_ok");
                Assert.True(Object.FindObjectOfType<NeedWaterFoodWindow>().gameObject.activeInHierarchy);
                Assert.Equal(Position.Anchor, journey.GetPlayerPosition());
                container.Resolve<Acme.Gui.Signals.OnBack>().Fire();
                characteristics.Change("Thirst", new Survival.Scales.ChangesData(Survival.Scales.DataBase.EffectType.up, int.MaxValue, (int)water - 5));
                Assert.Equal(water, thirst.Value);
                Assert.True(swim.gameObject.activeInHierarchy);
                Click(swim, "_ok");
                Assert.Equal(water - 10, thirst.Value);
                GameHost.Run(1f);
                Assert.Equal(Position.ToIsland, journey.GetPlayerPosition());
                GameHost.Run(2.5f);
                Assert.Equal(Position.Island, journey.GetPlayerPosition());
                var spawn = islands[0].IslandView.Island.PlayerSpawn.position; // the island prefab data/Resources/Islands/Small
                var player = container.Resolve<Survival.Controllers.MovementController>().GetPosition(); // (falling since: no ground there)
                Assert.InRange(Vector2.Distance(new Vector2(spawn.x, spawn.z), new Vector2(player.x, player.z)), 0f, 0.01f);

                // its crab (data/Settings/EnemiesOnIslands) waits there, by its trash (IslandsEnvironmentObjects)
                Assert.Equal("Log", islands[0].GetModel().Trash.Single().Uid);
                Assert.NotNull(GameObject.Find("Log(Clone)"));
                Assert.Equal("Open", GameObject.Find("Box(Clone)").GetComponent<DropContainers01.DropContainerComponent>().Uid); // and its box (IslandDropData)
                var crab = islands[0].GetModel().Enemies.Single();
                Assert.Equal("Crab", crab.Uid);
                Assert.Contains(container.Resolve<Survival.Ai.Enemy.EnemyFabric>().GetManagers().Values, e => e.GetUid == crab.UniqueUid);

                // the island's reed (data/Settings/ResOnIslandData) is picked with empty hands: their hit gives its Thatch
                var reed = Object.FindObjectOfType<Survival.Islands.ResOnIsland.ResOnIslandComponentMarker>();
                Assert.Equal("None", reed.Tool);
                var belt = container.Resolve<Containers.Controllers.StackContainer>(); // the belt and backpack
                var thatch = belt.Count("Thatch");
                container.Resolve<Survival.Islands.ResOnIsland.SpawningResOnIslandManager.PickaxeHit>().Fire(reed.gameObject);
                Assert.Equal(thatch + 2, belt.Count("Thatch"));

                // the HUD's map button on an island asks to go back to the raft
                container.Resolve<Survival.Windows.Panels.HudControlsManager>().OnMap();
                Click(Object.FindObjectOfType<Survival.Views.UIView.UIBackToRaftPopup>(), "_ok");
                GameHost.Run(1f);
                Assert.Equal(Position.Anchor, journey.GetPlayerPosition());
                Assert.False(container.Resolve<Survival.Controllers.MovementController>().IsOnIsland());
                Assert.Null(GameObject.Find("Log(Clone)")); // the island left behind is made anew
            }
        }

        [Fact]
        public void ADropsMarkerShowsOnTheHudPicksUpItsContainerWhenClickedAndGoesWithIt()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Game");
                GameHost.Run(0.5f);
                var container = Object.FindObjectOfType<SceneContext>().Container;
                container.Resolve<Markers.HudMarkerManager>();
                var drop = new GameObject("Chest").AddComponent<DropContainers01.DropContainerComponent>();
                DropContainers01.DropContainerComponent picked = null;
                container.Resolve<Installers.OnPickupDropContainer>().Listen(d => picked = d);

                var view = Object.FindObjectOfType<Markers.UIHudMarkerView>(true);
                var before = view.GetComponentsInChildren<Markers.UIMarkerPanel>(true);
                container.Resolve<Installers.MarkerInstaller>().CreateMarkers(new List<DropContainers01.DropContainerComponent> { drop }, false);
                var panel = view.GetComponentsInChildren<Markers.UIMarkerPanel>(true).Except(before).Single();
                panel.GetComponent<Survival.Widgets.UI.Button.UISimpleButton>().OnPointerClick(null);
                Assert.Same(drop, picked);

                Object.Destroy(drop.gameObject);
                GameHost.Run(0.1f);
                Assert.Equal(before, view.GetComponentsInChildren<Markers.UIMarkerPanel>(true));
            }
        }

        [Fact]
        public void AMapEventRollsDistinctRewardsFromItsLocationAndIsKeptOnceStarted()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Map");
                ProjectContext.Instance.Container.Resolve<Survival.Controllers.PlayerManager>().Create(); // a new game, as SaveGameManager begins it
                var events = ProjectContext.Instance.Container.Resolve<Survival.MapEvents.MapEventsManager>();
                var temple = events.GetEvent("Temple");
                Assert.Equal(3, temple.Rewards.Distinct().Count());
                Assert.All(temple.Rewards, r => Assert.Contains(r, new[] { "Thatch", "Fish", "Hook", "CookedFish" }));
                Assert.Equal(new[] { 20, 30 }, temple.Required);
                Assert.Same(temple, events.GetEvent("Temple"));
                Assert.Null(events.GetEvent("Nowhere"));
                Assert.False(events.IsEventStarted());

                events.StartEvent("Temple");
                Engine.Reset();
                GameHost.Start("Map");
                events = ProjectContext.Instance.Container.Resolve<Survival.MapEvents.MapEventsManager>();
                Assert.True(events.IsEventStarted());
                Assert.Equal(temple.Rewards, events.GetEvent("Temple").Rewards);
                events.FinishEvent("Temple");
                Assert.False(events.IsEventStarted());
            }
        }
    }
}
