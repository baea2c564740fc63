/*
 * Single-listener signals that WindowsController uses to open a window, with or without an
 * argument. Listen replaces any earlier listener, so NumHandlers is only ever 0 or 1. Fire does
 * nothing while no listener is set.
 */
using Acme.Gui.Interfaces;
using ModestTree;
using Zenject;

namespace Acme.Gui.Signals
{ 
    public class OpenSignal<T, TX> : ISignal<TX>, ILateDisposable
        where T : IWindowManager, IOpen<TX>
    {
        /// <summary>
        /// The delegate's own type parameters only add constraints; its signature uses the outer
        /// TX.
        /// </summary>
        public delegate void Listener<TL, TY>(TX value) where TL : IWindowManager, IOpen<TX>;

        Listener<T, TX> _listener;

        bool _hasDisposed = false;

        public void Listen(Listener<T, TX> listener)
        {
            _listener = listener;
            NumHandlers = 1;
            HasHandler = true;
        }

        public void Unlisten()
        {
            _listener = null;
            NumHandlers = 0;
            HasHandler = false;
        }

        void ILateDisposable.LateDispose()
        {
            // A second dispose fails this assertion; disposal only clears the listener.
            Assert.That(!_hasDisposed, "Tried to dispose signal '{0}' twice", GetType().Name);
            _hasDisposed = true;
            _listener = null;
        }

        public void Fire(TX value)
        {
            if (_listener != null)
            {
                _listener(value);
            }
        }

        public int NumHandlers { get; private set; }

        public bool HasHandler { get; private set; }
    }

    /// <summary>
    /// Argument-free variant with the same single-listener rules.
    /// </summary>
    public class OpenSignal<T> : ISignal, ILateDisposable where T : IWindowManager
    {
        public delegate void Listener<TL>() where TL : IWindowManager;

        Listener<T> _listener;

        bool _hasDisposed = false;

        public void Listen(Listener<T> listener)
        {
            _listener = listener;
            NumHandlers = 1;
            HasHandler = true;
        }

        public void Unlisten()
        {
            _listener = null;
            NumHandlers = 0;
            HasHandler = false;
        }

        void ILateDisposable.LateDispose()
        {
            Assert.That(!_hasDisposed, "Tried to dispose signal '{0}' twice", GetType().Name);
            _hasDisposed = true;
            _listener = null;
        }

        public void Fire()
        {
            if (_listener != null)
            {
                _listener();
            }
        }

        public int NumHandlers { get; private set; }

        public bool HasHandler { get; private set; }
    }
}
