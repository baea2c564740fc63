using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Acme.Gui;
using Containers;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Host;
using MainScreen;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Game.Tests.UiActions;

namespace Game.Tests.Start
{
    /// <summary>
    /// xUnit builds a new instance per test, so each gets its own data path, disposed afterwards.
    /// </summary>
    public class StartTests : IDisposable
    {
        private readonly TempDataPath _data = new TempDataPath();

        public void Dispose()
        {
            _data.Dispose();
        }

        /// <summary>
        /// Read anew each time, since the tests switch scenes.
        /// </summary>
        private static string Scene => SceneManager.GetActiveScene().name;

        [Fact]
        public void TheSplashGoesOnToTheMainScreenWhosePlayButtonStartsTheGame()
        {
            // With no scene name the host starts on the splash.
            GameHost.Start();
            Assert.Equal("Splash", Scene);
            // One second of frames takes the splash on to the map and stores the app version under
            // "save.version.game".
            GameHost.Run(1f);
            Assert.Equal(Application.version, ProjectContext.Instance.Container.Resolve<Acme.Cloud.DataService.Interfaces.IDataService>().GetString("save.version.game"));

            // the main screen: MapInstaller's NonLazy entry point opened its window under the HUD
            Assert.Equal("Map", Scene);
            var main = Object.FindObjectOfType<MainScreenWindow2>();
            Assert.True(main.gameObject.activeInHierarchy);
            Assert.Same(Object.FindObjectOfType<UIHudInterface>().transform, main.transform.parent);

            Click(main, "_playButton");
            GameHost.Run(1f);
            Assert.Equal("Game", Scene);

            // the Game scene enters its HUD (SurvivalInstaller's EnterTo<HudPanelManager>): the HUD panel opens in the
            // HUD's window layer and HudPanelManager attaches its panels to it, the controls among them
            var container = Object.FindObjectOfType<SceneContext>().Container;
            var hud = container.Resolve<HudPanelView>();
            Assert.True(hud.gameObject.activeInHierarchy);
            Assert.Same(Object.FindObjectOfType<UIHudController>().transform.Find("Windows"), hud.transform.parent);
            // Only the HUD panel counts as open here; the pause makes it 2 in the windows test.
            Assert.Equal(1, container.Resolve<WindowsController>().OpenWindows());
            Assert.NotNull(container.Resolve<HudControlsManager>());
            Assert.Same(hud.transform, container.Resolve<UIHudControlsPanel>().transform.parent);
            Assert.Same(hud.transform, container.Resolve<UIHudBeltPanel>().transform.parent);

            // pause → main menu → yes goes back to the map, whose play button loads the game again: the loading outlives each scene
            Click(container.Resolve<UIHudControlsPanel>(), "_settingsButton");
            Click(container.Resolve<UIPauseView>(), "_mainMenuButton");
            Click(container.Resolve<YesNoPopup>(), "_yesButton");
            GameHost.Run(1f);
            Assert.Equal("Map", Scene);
            Click(Object.FindObjectOfType<MainScreenWindow2>(), "_playButton");
            GameHost.Run(1f);
            Assert.Equal("Game", Scene);
            // Each load builds a new scene container, so references from the first game are stale.
            Assert.NotSame(container, Object.FindObjectOfType<SceneContext>().Container);
            // The loading screen lives in the project container and must be hidden once the game
            // has loaded.
            Assert.False(ProjectContext.Instance.Container.Resolve<Other.Loading>().gameObject.activeSelf);
        }

        [Fact]
        public void ANewGameFromThePauseStartsTheGameSceneAgainAsANewGame()
        {
            GameHost.Start("Game");
            GameHost.Run(1f);
            var container = Object.FindObjectOfType<SceneContext>().Container;
            var belt = container.ResolveId<IStorage>("belt");

            // the player moves the hook from the belt into the backpack
            Click(container.Resolve<UIHudControlsPanel>(), "_backpackButton");
            GameHost.Run(0.1f);
            // The first belt slot on the info panel is dragged onto the first backpack slot.
            Drag(Display(Object.FindObjectOfType<UIInventoryInfoPanelNEW>(), "_itemsLeft")[0], Display(Object.FindObjectOfType<UIInventoryPanelExtendable>(), "_inventory")[0]);
            Assert.True(belt.Cells[0].IsEmpty());
            // The back key closes the backpack before the pause is opened.
            Back();

            // NewGameManager asks yes/no; yes starts the Game scene again with what a new game holds
            Click(container.Resolve<UIHudControlsPanel>(), "_settingsButton");
            Click(container.Resolve<UIPauseView>(), "_newGame");
            Click(container.Resolve<YesNoPopup>(), "_yesButton");
            GameHost.Run(1f);
            Assert.NotSame(container, Object.FindObjectOfType<SceneContext>().Container);
            container = Object.FindObjectOfType<SceneContext>().Container;
            // Only the hook again: the new game undoes the drag.
            Assert.Equal(new[] { "Hook" }, container.ResolveId<IStorage>("belt").Cells.Where(c => c.Thing != null).Select(c => c.Thing.Uid.ToString()));
            Assert.All(container.ResolveId<IStorage>("backpack").Cells, c => Assert.True(c.IsEmpty()));
        }

        // The device's back key, released for one frame.
        private static void Back()
        {
            // Removed after one short run so later frames do not see the key released again; each
            // Back is a fresh release.
            Input.KeysUp.Add(KeyCode.Escape);
            GameHost.Run(0.01f);
            Input.KeysUp.Remove(KeyCode.Escape);
        }

        [Fact]
        public void WindowsAndPopupsOpenAndCloseThroughTheWindowsController()
        {
            GameHost.Start("Game");
            GameHost.Run(1f);
            var container = Object.FindObjectOfType<SceneContext>().Container;
            var windows = container.Resolve<WindowsController>();
            var controls = container.Resolve<UIHudControlsPanel>();
            var paused = false;
            // The listener records every pause change, checked after each open and close.
            container.Resolve<PauseSettings>().Listen(p => paused = p);

            // pause over the HUD, then resume
            Click(controls, "_settingsButton");
            var pause = container.Resolve<UIPauseView>();
            Assert.True(pause.gameObject.activeSelf);
            Assert.Equal(2, windows.OpenWindows());
            Assert.True(paused);
            Click(pause, "_close");
            // Closing takes frames; half a second passes before the pause is checked inactive.
            GameHost.Run(0.5f);
            Assert.False(pause.gameObject.activeSelf);
            Assert.Equal(1, windows.OpenWindows());
            Assert.False(paused);

            // pause → main menu asks yes/no: no stays, the back key closes the pause
            Click(controls, "_settingsButton");
            Click(pause, "_mainMenuButton");
            var yesNo = container.Resolve<YesNoPopup>();
            Assert.True(yesNo.gameObject.activeSelf);
            Click(yesNo, "_noButton");
            Assert.False(yesNo.gameObject.activeSelf);
            Assert.True(pause.gameObject.activeSelf);
            // With the yes/no closed, the back key reaches the pause and closes it.
            Back();
            Assert.False(pause.gameObject.activeSelf);

            // the back key over the HUD asks to exit the game: stay keeps the game, exit quits
            Back();
            var exit = container.Resolve<UIExitFromGameView>();
            Assert.True(exit.gameObject.activeSelf);
            Click(exit, "_cancel");
            Assert.False(exit.gameObject.activeSelf);
            Assert.False(Engine.QuitRequested);
            Back();
            Click(exit, "_ok");
            Assert.True(Engine.QuitRequested);
            // QuitRequested is static on Engine, so it is cleared to keep other tests from seeing
            // a quit.
            Engine.QuitRequested = false;
        }
    }
}
