/*
 * Connects Zenject signals to a NavigationStack. Back signals pop one window or all of them, and a
 * level unload disposes the stack. Window<T> returns an OpenSignal; firing it resolves manager T
 * through PrefabsFactory and pushes it.
 */
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using LoadLevelManager.Signals;
using Zenject;

namespace Acme.Gui.Controllers
{
    public class WindowsController
    {
        private readonly UnloadLevel _unLoadLevel;
        private readonly NavigationStack _stack;
        private readonly PrefabsFactory _factory;

        [Inject]
        public WindowsController(UnloadLevel unLoadLevel,
            NavigationStack stack,
            PrefabsFactory factory,
            OnBack onBack,
            OnBackFull onBackFull
        )
        {
            _unLoadLevel = unLoadLevel;
            _stack = stack;
            _factory = factory;

            onBack.Listen(_stack.Pop);
            onBackFull.Listen(_stack.PopFull);

            _unLoadLevel.Listen(Dispose);
        }

        /// <summary>
        /// Each call creates a new signal wired to Open&lt;T&gt;; this class keeps no reference to
        /// it.
        /// </summary>
        public OpenSignal<T> Window<T>() where T : IWindowManager
        {
            var signal = new OpenSignal<T>();
            signal.Listen(Open<T>);
            return signal;
        }

        public OpenSignal<T, TX> Window<T, TX>() where T : IWindowManager, IOpen<TX>
        {
            var signal = new OpenSignal<T, TX>();
            signal.Listen(Open<T, TX>);
            return signal;
        }

        private void Open<T>() where T : IWindowManager
        {
            // A null manager is ignored; otherwise the factory is asked a second time for the
            // instance to push.
            if (_factory.Get<T>() == null)
                return;
            
            _stack.Push(_factory.Get<T>());
        }

        /// <summary>
        /// No null check here; the value reaches the window's Open before the window is shown.
        /// </summary>
        private void Open<T, TX>(TX value) where T : IWindowManager
        {
            _stack.Push(_factory.Get<T>(), value);
        }

        public void CloseAllWindows()
        {
            _stack.PopFull();
        }

        public void Dispose()
        {
            _stack.Unload();
            _unLoadLevel.Unlisten(Dispose);
        }
        
        public int OpenWindows()
        {
            return _stack.OpenWindows();
        }
    }
}
