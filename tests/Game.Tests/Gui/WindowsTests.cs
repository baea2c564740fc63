/*
 * Builds a small DI container by hand with the window controller, the navigation stack, the
 * signals and three window views, then checks how a popup stacks over an open window. Each window
 * is bound through WindowBindings from a blank object carrying its view, with its fields set by
 * Engine.Fill. Windows open when their manager, got through WindowsController.Window, fires its
 * data. The Pause signal is recorded in _paused, so the test sees that the photo window alone
 * leaves the game running while the purchase popup over it pauses it. Buttons are clicked through
 * UiActions.Click by their private field names.
 */
using System.Reflection;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Installers;
using LoadLevelManager.Signals;
using Survival.PhotoMode;
using Survival.PhotoMode.View;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using static Game.Tests.UiActions;

namespace Game.Tests.Gui
{
    public class WindowsTests
    {
        private readonly DiContainer _container = new DiContainer();
        private readonly WindowsController _windows;
        private bool _paused;

        public WindowsTests()
        {
            Engine.Reset();
            // Opened windows are placed under this interface object, as checked when the photo
            // window opens.
            _container.BindInstance(new GameObject("Interface").AddComponent<UIHudInterface>());
            _container.DeclareSignal<OnBack>();
            _container.DeclareSignal<OnBackFull>();
            _container.DeclareSignal<Pause>();
            _container.DeclareSignal<UnloadLevel>();
            _container.Bind<NavigationStack>().AsSingle();
            _container.Bind<PrefabsFactory>().AsSingle();
            _container.Bind<WindowsController>().AsSingle();
            // the window prefabs: blank objects holding their view, as the installers get them
            BindWindow<TwoButtonView>();
            BindWindow<UIItemsPurchasePopup>();
            BindWindow<UIPrivacyUpdateView>();
            _container.Bind<IDataService>().FromInstance(null); // not reached: the privacy window closes by back here
            _container.Bind<TwoButtonManager>().AsSingle();
            _container.Bind<PrivacyUpdateManager>().AsSingle();
            _container.Bind<ItemsPurchasePopupManager>().AsSingle();
            // Resolved only after every binding is in place.
            _windows = _container.Resolve<WindowsController>();
            // Listens once, for the test's whole life, and keeps the last pause state.
            _container.Resolve<Pause>().Listen(p => _paused = p);
        }

        private void BindWindow<T>() where T : MonoBehaviour
        {
            var view = new GameObject(typeof(T).Name).AddComponent<T>();
            Engine.Fill(view);
            WindowBindings.BindWindow<T, UiInterfaceFactory<T>>(_container, view);
        }

        private void OpenPhoto(System.Func<bool> onSave)
        {
            // OnSave is the callback that the photo window's save button invokes.
            _windows.Window<TwoButtonManager, TwoButtonManager.Data>().Fire(new TwoButtonManager.Data { OnSave = onSave });
        }

        [Fact]
        public void APopupOpensOverTheWindowAndOnlyThePopupListensUntilItCloses()
        {
            var saves = 0;
            // Counts each save and always returns true.
            OpenPhoto(() => ++saves > 0);
            var photo = _container.Resolve<TwoButtonView>();
            Assert.True(photo.gameObject.activeSelf);
            Assert.Same(_container.Resolve<UIHudInterface>().transform, photo.transform.parent);
            Assert.Equal(1, _windows.OpenWindows());
            Assert.False(_paused);

            var popup = _container.Resolve<UIItemsPurchasePopup>();
            var yes = 0;
            _windows.Window<ItemsPurchasePopupManager, ItemsPurchasePopupManager.Data>()
                .Fire(new ItemsPurchasePopupManager.Data { Value = 5, OnYes = () => yes++ });

            // a popup opens over the window: both show, only the popup listens
            Assert.True(popup.gameObject.activeSelf);
            Assert.True(photo.gameObject.activeSelf);
            Assert.Equal(2, _windows.OpenWindows());
            Assert.True(_paused);
            // While the popup is on top, the save button underneath is ignored, so the count stays
            // 0.
            Click(photo, "_save");
            Assert.Equal(0, saves);

            // Yes runs OnYes, closes the popup and resumes the game; the photo window then reacts
            // to its save button again.
            Click(popup, "_yesButton");
            Assert.Equal(1, yes);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(1, _windows.OpenWindows());
            Assert.False(_paused);
            Click(photo, "_save");
            Assert.Equal(1, saves);
        }
    }
}
