/*
 * Window controller base that drives an IWindowPrefab view. Show hands Listen to the view, so
 * subscriptions start once it is active. Hide unsubscribes before hiding, and both Hide and
 * Unlisten require a view.
 */
using System;
using Acme.Gui.Interfaces;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractWindowManager : IWindowManager
    {
        private readonly IWindowPrefab _view;

        protected AbstractWindowManager(IWindowPrefab view)
        {
            _view = view;
        }

        public abstract void Listen();

        public virtual void Show()
        {
            if (_view != null) _view.Show(Listen);
        }

        public virtual void Hide(Action onComplete = null)
        {
            Unlisten();
            _view.Hide(onComplete);
        }

        public virtual void Unlisten()
        {
            _view.Unlisten();
        }
    }
}
