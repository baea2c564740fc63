/*
 * Tests the raft's building model both in isolation and through the whole game. The isolated tests
 * run on a small DiContainer that Raft builds with only the replace signals, Coordinates and
 * Building, and they check grid snapping, rotation, the replace flag, occupancy, support and
 * listeners, and the preview factory's cache. The game tests start the game through
 * QuestsTests.StartGame and act as a player with clicks, look-pad drags and frames. Inside a
 * TempDataPath they craft, place, upgrade and move constructions, then restart with Engine.Reset
 * and StartGame to check what the save brings back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Construct;
using Construct.Model;
using Construct.Controllers;
using Construct.Replace;
using Construct.Replace.Signals;
using Construct.Replace.View;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Game.Tests.Crafting;
using Host;
using LoadLevelManager.Signals;
using Save;
using Survival.Activities;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Survival.Widgets.UI.Controll;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Building
{
    using Building = Construct.Model.Building;

    public class BuildingTests
    {
        private static DiContainer Raft()
        {
            // The reset comes first so that no scene object or clock state from an earlier test is
            // seen by this container.
            Engine.Reset();
            var c = new DiContainer();
            // The signals are declared before ReplaceSignals is bound; the first test fires
            // RotateBuilding, InitReplace and ResetReplace through it.
            c.DeclareSignal<ReplaceSignals.Init>();
            c.DeclareSignal<ReplaceSignals.Choose>();
            c.DeclareSignal<ReplaceSignals.Craft>();
            c.DeclareSignal<ReplaceSignals.Upgrade>();
            c.DeclareSignal<ReplaceSignals.Remove>();
            c.DeclareSignal<ReplaceSignals.Reset>();
            c.DeclareSignal<ReplaceSignals.Rotate>();
            c.DeclareSignal<ReplaceSignals.Highlight>();
            c.DeclareSignal<UnloadLevel>();
            c.Bind<ReplaceSignals>().AsSingle();
            // A default Settings instance is bound, and the expected numbers in the grid test
            // (such as position (1,0,2) being location (17,19,0)) come from these defaults.
            c.BindInstance(new Coordinates.Settings());
            c.Bind<Coordinates>().AsSingle();
            c.Bind<Building>().AsSingle();
            return c;
        }

        /// <summary>
        /// Every section built here lies at Z 0, and its angle is 0 unless one is given.
        /// </summary>
        private static Section At(int x, int y, Air air, string element, int angle = 0) =>
            new Section { X = x, Y = y, Z = 0, Orientation = air, Element = element, Angle = angle };

        [Fact]
        public void TheGridSnapsPositionsToPlatformsAndWallsAndTheRotateButtonTurnsThePlacement()
        {
            var c = Raft();
            var grid = c.Resolve<Coordinates>();
            var signals = c.Resolve<ReplaceSignals>();

            // Worked: (1.1, 0.3, 2.1) snaps to (1, 0, 2), so x and z go to the nearest whole
            // number and y goes to 0, as the next asserts expect.
            var snapped = grid.ToPosition(new Vector3(1.1f, 0.3f, 2.1f));
            var platform = grid.ToGrid(snapped);
            // By the asserts below, this location counts as a wall and not a platform, while
            // (17,19,0) is a platform and not a wall.
            var wall = new Location(16, 19, 0);

            Assert.Equal(new Vector3(1, 0, 2), snapped);
            Assert.Equal(new Location(17, 19, 0), platform);
            // A ground child at the snapped location gives back the same world position, so ToGrid
            // and SectionChild agree on the mapping.
            Assert.Equal(snapped, new SectionChild(platform, Air.Ground).Position);
            Assert.True(grid.IsPlatform(platform) && !grid.IsWall(platform));
            Assert.True(grid.IsWall(wall) && !grid.IsPlatform(wall));
            Assert.Equal(Quaternion.identity, grid.Orientation(wall));
            // One RotateBuilding fire turns a wall from identity to 180° and a platform to 90°,
            // compared within 3 decimal places.
            signals.RotateBuilding.Fire();
            Assert.Equal(180f, grid.Orientation(wall).eulerAngles.y, 3);
            Assert.Equal(90f, grid.Orientation(platform).eulerAngles.y, 3);
            // IsReplace is static and read on the class; InitReplace sets it and ResetReplace
            // clears it, and the test leaves it false as it found it.
            Assert.False(ReplaceSignals.IsReplace);
            signals.InitReplace.Fire();
            Assert.True(ReplaceSignals.IsReplace);
            signals.ResetReplace.Fire();
            Assert.False(ReplaceSignals.IsReplace);
        }

        [Fact]
        public void TheRaftKnowsWhatIsTakenWhatHoldsWhatAndTellsWhoListens()
        {
            var building = Raft().Resolve<Building>();
            var foundation = At(17, 19, Air.Ground, "ThatchFoundation");
            var wall = At(18, 19, Air.Wall, "ThatchWall");
            var added = new List<Section>();
            // Every section that Building reports to its listeners is collected in added.
            building.Listen(added.Add);

            // The second argument of Add decides whether listeners are told, so only the wall,
            // added with true, shows up in added.
            building.Add(foundation, false);
            building.Add(wall, true);

            Assert.Equal(new[] { wall }, added);
            // (1,0,2) is the foundation's place at (17,19); it is taken on Ground but free at
            // Center, and a position one unit lower still maps to the same taken place.
            Assert.False(building.IsEmpty(new Vector3(1, 0, 2), Air.Ground));
            Assert.True(building.IsEmpty(new Vector3(1, 0, 2), Air.Center));
            Assert.False(building.IsEmpty(new Vector3(1, -1, 2), Air.Ground));
            // The place next to the wall counts as connected to the ground, but two places further
            // along does not.
            Assert.True(building.IsGroundConnected(new Location(19, 19, 0), Air.Ground));
            Assert.False(building.IsGroundConnected(new Location(21, 19, 0), Air.Ground));
            // The foundation's ground children include the wall's cell and a Center child at the
            // foundation's own x and y.
            Assert.Contains(foundation.Ground(), child => child.CompareTo(wall));
            Assert.Contains(foundation.Ground(), child => child.Orientation == Air.Center && child.X == 17 && child.Y == 19);
            // The second place a wall needs is held by the foundation, which comes back through
            // out; the first needs nothing and gives holder back as empty.
            Assert.False(building.IsEmpty(wall.SupportWall()[1], out var holder));
            Assert.Same(foundation, holder);
            Assert.True(building.IsEmpty(wall.SupportWall()[0], out holder));
            Assert.Equal(new[] { wall }, building.GetSectionsByAir(Air.Wall));
            // a wall turned round holds the same places above as the unturned one; a center holds each of the 5 × 5 places about it once
            Assert.Equal(wall.Wall().Select(c => (c.X, c.Y)), At(18, 19, Air.Wall, "ThatchWall", 180).Wall().Select(c => (c.X, c.Y)));
            // The 5 × 5 places around a center give 25 distinct (X, Y) pairs, so none is listed
            // twice.
            Assert.Equal(25, foundation.Center().Select(c => (c.X, c.Y)).Distinct().Count());

            // Removing the wall leaves no wall sections, so Remove undoes the Air.Wall entry that
            // Add made.
            building.Remove(wall);
            Assert.Empty(building.GetSectionsByAir(Air.Wall));
        }

        [Fact]
        public void ACraftedFoundationAndBonfireArePlacedWithTheActionButtonAndKeptAfterARestart()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var raft = c.Resolve<Building>();
                Inventory.PickupsTests.HookABarrel();
                Inventory.PickupsTests.HookABarrel();
                // The starting raft has 9 ground sections, and the two barrels supply the thatch
                // that the next crafts use.
                Assert.Equal(9, raft.GetSectionsByAir(Air.Ground).Count());

                CraftingTests.Craft("ThatchFoundation");
                CraftingTests.Place();
                // Placing the crafted foundation adds exactly one ground section, from 9 to 10.
                Assert.Equal(10, raft.GetSectionsByAir(Air.Ground).Count());
                CraftingTests.Craft("Bonfire");
                CraftingTests.Place();
                Assert.Single(raft.GetSectionsByAir(Air.Center), s => s.Element == "Bonfire");
                // All of the hooked thatch is spent by the two crafts.
                Assert.Equal(0, c.Resolve<StackContainer>().Count(new ThingType("Thatch")));

                // The reset wipes the scene, but the save in the TempDataPath survives, so the new
                // game must load 10 ground sections and the bonfire.
                Engine.Reset();
                c = Quests.QuestsTests.StartGame();
                raft = c.Resolve<Building>();
                Assert.Equal(10, raft.GetSectionsByAir(Air.Ground).Count());
                Assert.Single(raft.GetSectionsByAir(Air.Center), s => s.Element == "Bonfire");
            }
        }

        // As a player drags the look pad for some frames.
        private static void Look(Vector2 delta, int frames)
        {
            // One OnDrag sets the delta, which turns the view on each of the frames that follow
            // until OnEndDrag stops it.
            var look = Object.FindObjectOfType<UITouchpad>();
            look.OnDrag(new PointerEventData(null) { delta = delta });
            for (var i = 0; i < frames; i++)
            {
                Engine.Frame();
            }

            look.OnEndDrag(null);
        }

        [Fact]
        public void AChosenConstructionIsUpgradedWithItsIngredientsAndMovedToAFreePlace()
        {
            using (new TempDataPath())
            {
                var c = Quests.QuestsTests.StartGame();
                var thatch = new ThingType("Thatch");
                Inventory.PickupsTests.HookABarrel();
                Inventory.PickupsTests.HookABarrel();
                var panel = c.Resolve<ReplacePanel>();
                var hud = Object.FindObjectOfType<UIHudControlsPanel>();

                // two barrels' thatch; the HUD's replace button, a look down at the foundation ahead, then "take it" and "upgrade" on the replace panel
                Click(hud, "_replaceButton");
                // Looking down for 17 frames brings the foundation ahead of the player into view,
                // so the replace panel can take it.
                Look(new Vector2(0, -100), 17);
                GameHost.Run(0.5f);
                Click(panel, "_getForReplace");
                Click(panel, "_upgrade");
                Click(Object.FindObjectOfType<UIConstructionUpgradePopup>(), "_upgrade");
                GameHost.Run(0.1f);

                // The upgraded construction is found by its position, (0,0,1), the foundation
                // ahead of the player.
                var upgraded = Object.FindObjectsOfType<ConstructionInstance>().Single(i => i.transform.position == new Vector3(0, 0, 1));
                Assert.Equal(2, upgraded.Level);
                Assert.Equal(0, c.Resolve<StackContainer>().Count(thatch));
                // The upgrade raises the level in place, so there are still 9 ThatchFoundation
                // instances and the thatch is spent.
                Assert.Equal(9, Object.FindObjectsOfType<ConstructionInstance>().Count(i => i.Element == "ThatchFoundation"));

                // taken again, it goes where the player looks: he turns round to the free place behind him with the look pad
                // and presses the replace panel's build button (the first action button)
                Click(hud, "_replaceButton");
                GameHost.Run(0.5f);
                Click(panel, "_getForReplace");
                // Worked: 75 frames at 2.4° a frame make 180°, a half turn.
                Look(new Vector2(100, 0), 75); // 2.4° a frame: round
                Look(new Vector2(0, 100), 3); // and a little up, past his own foundation (on the raft he stands 1.2 m tall)
                GameHost.Run(1.1f);
                // The build is pressed until the construction has left (0,0,1), because a plain
                // count check would not see a move.
                Crafting.CraftingTests.Build(() => upgraded.transform.position != new Vector3(0, 0, 1));

                Assert.Equal(new Vector3(0, 0, -1), upgraded.transform.position);
                Assert.Equal((15, 13, 2), (upgraded.Section.X, upgraded.Section.Y, upgraded.Level));
                // The construction is moved and keeps its level 2, and the ground count stays at
                // 9, so nothing is copied or left behind.
                Assert.Equal(9, c.Resolve<Building>().GetSectionsByAir(Air.Ground).Count());

                // pause → main menu → yes saves the raft
                Click(hud, "_settingsButton");
                Click(c.Resolve<UIPauseView>(), "_mainMenuButton");
                Click(c.Resolve<YesNoPopup>(), "_yesButton");
                // The run gives the save time to finish before the reset wipes the scene.
                GameHost.Run(1f);
                Engine.Reset();
                Quests.QuestsTests.StartGame();
                // After the restart, a construction at (0,0,-1) with level 2 shows that the save
                // kept both the move and the upgrade.
                var loaded = Object.FindObjectsOfType<ConstructionInstance>().Single(i => i.transform.position == new Vector3(0, 0, -1));
                Assert.Equal(("ThatchFoundation", 2), (loaded.Element, loaded.Level));
            }
        }

        [Fact]
        public void APreviewIsMadeOncePerConstructionAndNeverCollides()
        {
            Engine.Reset();
            var prefab = Resources.Load<GameObject>("Constructions/ThatchFoundation");
            var construction = new Construction { Uid = "ThatchFoundation", Scale = 2 };
            // The private prefab list is set by reflection, with this prefab as its only entry.
            typeof(Construction).GetField("_prefabs", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(construction, new[] { prefab });
            var factory = new PreviewFactory();

            // Get is called twice on one construction; the same object coming back shows that the
            // preview is cached per construction.
            var preview = factory.Get(construction);

            Assert.Same(preview, factory.Get(construction));
            // The preview is a separate object from the prefab, tagged BuildPreview and scaled by
            // Scale, so 2 gives Vector3.one * 2.
            Assert.NotSame(prefab, preview);
            Assert.Equal("BuildPreview", preview.tag);
            Assert.Equal(Vector3.one * 2, preview.transform.localScale);
            // The preview's collider is turned into a disabled trigger, so it never collides.
            Assert.True(preview.GetComponent<BoxCollider>().isTrigger);
            Assert.False(preview.GetComponent<BoxCollider>().enabled);
            // The prefab's own collider stays a non-trigger, which shows that only the copy was
            // changed.
            Assert.False(prefab.GetComponent<BoxCollider>().isTrigger);
        }
    }
}
