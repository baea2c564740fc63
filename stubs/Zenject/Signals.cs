// Replacement for Zenject's old-style signals (Signal<...TDerived>, ISignal, SignalManager).
using System;
using System.Collections.Generic;
using ModestTree;
using ModestTree.Util;

namespace Zenject
{
    public interface ISignalBase : ILateDisposable
    {
        int NumHandlers { get; }
        bool HasHandler { get; }
    }

    public interface ISignal : ISignalBase
    {
        void Fire();
    }

    public interface ISignal<TParam1> : ISignalBase
    {
        void Fire(TParam1 p1);
    }

    // Bound by the installers as Zenject 5 wanted; the signals here need nothing from it.
    public class SignalManager
    {
    }

    public abstract class SignalBase<TListener> : ISignalBase where TListener : Delegate
    {
        readonly List<TListener> _listeners = new List<TListener>();

        public int NumHandlers => _listeners.Count;
        public int NumListeners => _listeners.Count;
        public bool HasHandler => _listeners.Count > 0;

        public void Listen(TListener listener)
        {
            Assert.That(!_listeners.Contains(listener), () => "{1} already has {0} among its listeners"
                .Fmt(listener.ToDebugString(), GetType().Name));
            _listeners.Add(listener);
        }

        public bool Contains(TListener listener) => _listeners.Contains(listener);

        public void Unlisten(TListener listener)
        {
            Assert.That(_listeners.Remove(listener), () => "{1} cannot drop {0}: it is not one of its listeners"
                .Fmt(listener.ToDebugString(), GetType().Name));
        }

        // A copy, so that listeners may listen or unlisten while the signal fires.
        protected TListener[] Listeners => _listeners.ToArray();

        void ILateDisposable.LateDispose()
        {
        }
    }

    public abstract class Signal<TDerived> : SignalBase<Action>, ISignal where TDerived : Signal<TDerived>
    {
        public void Fire()
        {
            foreach (var listener in Listeners)
                listener();
        }

        public static TDerived operator +(Signal<TDerived> signal, Action listener) { signal.Listen(listener); return (TDerived)signal; }
        public static TDerived operator -(Signal<TDerived> signal, Action listener) { signal.Unlisten(listener); return (TDerived)signal; }
    }

    public abstract class Signal<TParam1, TDerived> : SignalBase<Action<TParam1>>, ISignal<TParam1>
        where TDerived : Signal<TParam1, TDerived>
    {
        public void Fire(TParam1 p1)
        {
            foreach (var listener in Listeners)
                listener(p1);
        }

        public static TDerived operator +(Signal<TParam1, TDerived> signal, Action<TParam1> listener) { signal.Listen(listener); return (TDerived)signal; }
        public static TDerived operator -(Signal<TParam1, TDerived> signal, Action<TParam1> listener) { signal.Unlisten(listener); return (TDerived)signal; }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase<Action<TParam1, TParam2>>
        where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (var listener in Listeners)
                listener(p1, p2);
        }

        public static TDerived operator +(Signal<TParam1, TParam2, TDerived> signal, Action<TParam1, TParam2> listener) { signal.Listen(listener); return (TDerived)signal; }
        public static TDerived operator -(Signal<TParam1, TParam2, TDerived> signal, Action<TParam1, TParam2> listener) { signal.Unlisten(listener); return (TDerived)signal; }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> : SignalBase<Action<TParam1, TParam2, TParam3>>
        where TDerived : Signal<TParam1, TParam2, TParam3, TDerived>
    {
        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3)
        {
            foreach (var listener in Listeners)
                listener(p1, p2, p3);
        }

        public static TDerived operator +(Signal<TParam1, TParam2, TParam3, TDerived> signal, Action<TParam1, TParam2, TParam3> listener) { signal.Listen(listener); return (TDerived)signal; }
        public static TDerived operator -(Signal<TParam1, TParam2, TParam3, TDerived> signal, Action<TParam1, TParam2, TParam3> listener) { signal.Unlisten(listener); return (TDerived)signal; }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TParam4, TDerived> : SignalBase<Action<TParam1, TParam2, TParam3, TParam4>>
        where TDerived : Signal<TParam1, TParam2, TParam3, TParam4, TDerived>
    {
        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3, TParam4 p4)
        {
            foreach (var listener in Listeners)
                listener(p1, p2, p3, p4);
        }

        public static TDerived operator +(Signal<TParam1, TParam2, TParam3, TParam4, TDerived> signal, Action<TParam1, TParam2, TParam3, TParam4> listener) { signal.Listen(listener); return (TDerived)signal; }
        public static TDerived operator -(Signal<TParam1, TParam2, TParam3, TParam4, TDerived> signal, Action<TParam1, TParam2, TParam3, TParam4> listener) { signal.Unlisten(listener); return (TDerived)signal; }
    }
}
