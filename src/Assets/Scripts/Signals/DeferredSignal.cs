/*
 * Signal with one parameter that keeps values fired while it has no listeners and delivers them to
 * the first listener that subscribes. Fire calls every current listener over a copied array, so
 * listeners may subscribe or unsubscribe during the call. With no listeners, Fire queues the
 * value. Listen replays the queue, clears it and then adds the listener, so later listeners never
 * see those values. The + and - operators wrap Listen and Unlisten and return the derived type for
 * chaining.
 */
using System;
using System.Collections.Generic;
using ModestTree;
using ModestTree.Util;
using UnityEngine;
using Zenject;

namespace Acme.Signals
{
    /// <summary>
    /// TDerived is the concrete subclass itself, which lets the operators cast and return it.
    /// </summary>
    public abstract class DeferredSignal<TDerived, TParam1> : ISignal where TDerived : DeferredSignal<TDerived, TParam1>
    {
        private readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();
        private readonly List<TParam1> _awaits = new List<TParam1>();

        private bool _hasDisposed;

        protected DeferredSignal()
        {
        }

        public void Listen(Action<TParam1> listener)
        {
            // A delegate that is already listening fails this assertion.
            Assert.That(!_listeners.Contains(listener),
                () => "Tried to add method '{0}' to signal '{1}' but it has already been added"
                    .Fmt(listener.ToDebugString(), GetType().Name));

            if (_awaits.Count > 0)
            {
                // Queued values are replayed to the new listener in the order they were fired.
                for (int i = 0, count = _awaits.Count; i < count; i++)
                {
                    listener(_awaits[i]);
                }

                _awaits.Clear();
            }

            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            // Removes one occurrence of the delegate. A delegate that was never added fails the
            // assertion.
            bool result = _listeners.Remove(listener);

            Assert.That(result,
                () => "Tried to remove method '{0}' from signal '{1}' without adding it first"
                    .Fmt(listener.ToDebugString(), GetType().Name));
        }

        public void Fire(TParam1 p1)
        {
            // Example: firing 1 and then 2 with nobody listening queues both, and the next Listen
            // receives 1 then 2.
            if (_listeners.Count == 0)
            {
                _awaits.Add(p1);
                return;
            }

            foreach (var action in _listeners.ToArray())
            {
                action(p1);
            }
        }

        public static TDerived operator +(DeferredSignal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Listen(listener);
            return (TDerived) signal;
        }

        public static TDerived operator -(DeferredSignal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Unlisten(listener);
            return (TDerived) signal;
        }


        #region ILateDisposable implementation

        /// <summary>
        /// This compiles only because ISignal includes ILateDisposable, and being explicit it is
        /// reachable only through that interface.
        /// </summary>
        void ILateDisposable.LateDispose()
        {
            // _hasDisposed makes a second dispose fail this assertion. The warnings below report
            // values that were never delivered and listeners that were never removed.
            Assert.That(!_hasDisposed,
                "Tried to dispose signal '{0}' twice", GetType().Name);
            _hasDisposed = true;
            Assert.Warn(_awaits.IsEmpty(),
                () => "NO listners added at all");
            Assert.Warn(_listeners.IsEmpty(),
                () => "Found {0} methods still added to signal '{1}'.  Methods: {2}"
                    .Fmt(_listeners.Count, GetType().Name, "Undefined"));
        }

        #endregion

        #region Signal implementation

        public int NumHandlers => _listeners.Count;
        public bool HasHandler => _listeners.Count > 0;

        /// <summary>
        /// The parameterless Fire does nothing, so values reach listeners only through
        /// Fire(TParam1).
        /// </summary>
        public void Fire()
        {
        }

        #endregion
    }
}
