/*
 * Checks the first quest's tutorial box from a fresh start: the Map scene, then the main screen's
 * Play. The first test only asks that the camera ends up aimed at the box. The second taps the box
 * and follows the hook throwing and pulling it in. Each test runs in its own temporary data path,
 * so neither sees the other's save.
 */
using Host;
using Survival.Drawers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Quests
{
    public class TutorialBoxTests
    {
        [Fact]
        public void OnPlayTheFirstQuestTurnsTheCameraToItsBox()
        {
            using (new TempDataPath())
            {
                // Starting from Map means the Game scene is reached only through the Play button,
                // as a player would reach it.
                GameHost.Start("Map");
                GameHost.Run(0.5f);
                UiActions.Click(Object.FindObjectOfType<MainScreen.MainScreenWindow2>(), "_playButton");
                GameHost.Run(2f);
                var box = GameObject.Find("TutorialBox(Clone)").transform;
                var camera = Camera.main.transform;
                // Aiming is measured as the angle between the camera's forward and the direction
                // to the box; up to 5° passes, since the turn may not have fully settled after 2
                // s.
                Assert.InRange(Vector3.Angle(camera.forward, box.position - camera.position), 0f, 5f);
            }
        }

        [Fact]
        public void ATapOnTheFirstQuestsBoxTurnsThePlayerToItAndTakesUpTheHook()
        {
            using (new TempDataPath())
            {
                GameHost.Start("Map");
                GameHost.Run(0.5f);
                UiActions.Click(Object.FindObjectOfType<MainScreen.MainScreenWindow2>(), "_playButton");
                GameHost.Run(1f);
                var box = GameObject.Find("TutorialBox(Clone)").transform; // data/Resources/Tutorial/TutorialBox, in front of the raft
                // The hook starts hidden, and FindObjectOfType with true also searches inactive
                // objects; without it this lookup would find nothing.
                var hook = Object.FindObjectOfType<HookDrawer>(true);
                Assert.False(hook.gameObject.activeInHierarchy);

                Enemies.EnemiesTests.Tap(box.position);
                GameHost.Run(1.5f);
                var camera = Camera.main.transform;
                // The tap allows only 2°, a tighter limit than the first test's.
                Assert.InRange(Vector3.Angle(camera.forward, box.position - camera.position), 0f, 2f);
                Assert.True(hook.gameObject.activeInHierarchy);

                // the hook lands on it and pulls it in: its thatch (data/Settings/Pickables) goes into the inventory
                var stack = Object.FindObjectOfType<Zenject.SceneContext>().Container.Resolve<Containers.Controllers.StackContainer>();
                // Thatch is counted before the pull, so the check compares with what the player
                // already held; the box's thatch adds exactly 2.
                var thatch = stack.Count(new Things.Models.ThingType("Thatch"));
                GameHost.Run(4f);
                Assert.False(box.gameObject.activeInHierarchy);
                Assert.Equal(thatch + 2, stack.Count(new Things.Models.ThingType("Thatch")));
            }
        }
    }
}
