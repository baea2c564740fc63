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
    public class StartTests : IDisposable
    {
        private readonly TempDataPath _data = new TempDataPath();

        public void Dispose()
        {
            _data.Dispose();
        }

        private static string Scene => SceneManager.GetActiveScene().name;

        [Fact]
        public void TheSplashGoesOnToTheMainScreenWhosePlayButtonStartsTheGame()
        {
            GameHost.Start();
            Assert.Equal("Splash", Scene);
            GameHost.Run(1f);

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
            Assert.Equal(1, container.Resolve<WindowsController>().OpenWindows());
            Assert.NotNull(container.Resolve<HudControlsManager>());
            Assert.Same(hud.transform, container.Resolve<UIHudControlsPanel>().transform.parent);
            Assert.Same(hud.transform, container.Resolve<UIHudBeltPanel>().transform.parent);

            // pause → main menu → yes goes back to the map, whose play button loads the game again: the loading outlives each scene
            container.Resolve<HudControlsManager.Transitions>().Pause.Fire();
            Click(container.Resolve<UIPauseView>(), "_mainMenuButton");
            Click(container.Resolve<YesNoPopup>(), "_yesButton");
            GameHost.Run(1f);
            Assert.Equal("Map", Scene);
            Click(Object.FindObjectOfType<MainScreenWindow2>(), "_playButton");
            GameHost.Run(1f);
            Assert.Equal("Game", Scene);
            Assert.NotSame(container, Object.FindObjectOfType<SceneContext>().Container);
            Assert.False(ProjectContext.Instance.Container.Resolve<Other.Loading>().gameObject.activeSelf);
        }

        [Fact]
        public void ANewGameFromThePauseStartsTheGameSceneAgainAsANewGame()
        {
            GameHost.Start("Game");
            GameHost.Run(0.5f);
            var container = Object.FindObjectOfType<SceneContext>().Container;
            container.Resolve<AddItem>().Fire("Thatch", 3);

            // NewGameManager asks yes/no; yes starts the Game scene again with what a new game holds
            container.Resolve<HudControlsManager.Transitions>().Pause.Fire();
            Click(container.Resolve<UIPauseView>(), "_newGame");
            Click(container.Resolve<YesNoPopup>(), "_yesButton");
            GameHost.Run(1f);
            Assert.NotSame(container, Object.FindObjectOfType<SceneContext>().Container);
            container = Object.FindObjectOfType<SceneContext>().Container;
            Assert.Equal(new[] { "Hook" }, container.ResolveId<IStorage>("belt").Cells.Where(c => c.Thing != null).Select(c => c.Thing.Uid.ToString()));
        }

        [Fact]
        public void WindowsAndPopupsOpenAndCloseThroughTheWindowsController()
        {
            GameHost.Start("Game");
            GameHost.Run(0.5f);
            var container = Object.FindObjectOfType<SceneContext>().Container;
            var windows = container.Resolve<WindowsController>();
            var hud = container.Resolve<HudControlsManager.Transitions>();
            var paused = false;
            container.Resolve<PauseSettings>().Listen(p => paused = p);

            // pause over the HUD, then resume
            hud.Pause.Fire();
            var pause = container.Resolve<UIPauseView>();
            Assert.True(pause.gameObject.activeSelf);
            Assert.Equal(2, windows.OpenWindows());
            Assert.True(paused);
            Click(pause, "_close");
            GameHost.Run(0.5f);
            Assert.False(pause.gameObject.activeSelf);
            Assert.Equal(1, windows.OpenWindows());
            Assert.False(paused);

            // the attention popup over the pause closes by back; the pause stays
            hud.Pause.Fire();
            container.Resolve<PauseManager.Transitions>().Alert.Fire("RestorePurchases");
            var alert = container.Resolve<UIAlertAttentionPopup>();
            Assert.True(alert.gameObject.activeSelf);
            Assert.Equal(3, windows.OpenWindows());
            container.Resolve<OnBack>().Fire();
            Assert.False(alert.gameObject.activeSelf);
            Assert.True(pause.gameObject.activeSelf);

            // not enough space: cancel closes it and tells the caller
            var notExtended = 0;
            windows.Window<NotEnoughSpacePopupManager, Action[]>().Fire(new Action[] { () => { }, () => notExtended++ });
            var space = container.Resolve<UINotEnoughSpacePopup>();
            Assert.True(space.gameObject.activeSelf);
            Click(space, "_cancelButton");
            Assert.Equal(1, notExtended);
            Assert.False(space.gameObject.activeSelf);

            // back full closes every window down to the HUD; the sandbox window closes by its button
            container.Resolve<OnBackFull>().Fire();
            Assert.Equal(1, windows.OpenWindows());
            windows.Window<SandboxWindowManager>().Fire();
            var sandbox = container.Resolve<SandboxWindow>();
            Assert.True(sandbox.gameObject.activeSelf);
            Click(sandbox, "_closeButton");
            Assert.False(sandbox.gameObject.activeSelf);

            // back to the raft: cancel keeps the player where he is
            hud.BackToRaft.Fire();
            var raft = container.Resolve<UIBackToRaftPopup>();
            Assert.True(raft.gameObject.activeSelf);
            Click(raft, "_cancel");
            Assert.False(raft.gameObject.activeSelf);
            Assert.Equal(1, windows.OpenWindows());

            // exit from the game: stay keeps the game, exit quits
            hud.ExitFromGame.Fire();
            var exit = container.Resolve<UIExitFromGameView>();
            Click(exit, "_cancel");
            Assert.False(exit.gameObject.activeSelf);
            Assert.False(Engine.QuitRequested);
            hud.ExitFromGame.Fire();
            Click(exit, "_ok");
            Assert.True(Engine.QuitRequested);
            Engine.QuitRequested = false;

            // pause → main menu asks yes/no: no stays
            hud.Pause.Fire();
            Click(pause, "_mainMenuButton");
            var yesNo = container.Resolve<YesNoPopup>();
            Assert.True(yesNo.gameObject.activeSelf);
            Click(yesNo, "_noButton");
            Assert.False(yesNo.gameObject.activeSelf);
            Assert.True(pause.gameObject.activeSelf);
        }
    }
}
