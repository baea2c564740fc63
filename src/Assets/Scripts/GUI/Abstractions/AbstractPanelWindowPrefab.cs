/*
 * Window view base that activates its GameObject before invoking the listen callback and
 * deactivates it before onComplete. Panel attachment and unsubscription are left to subclasses.
 */
using System;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractPanelWindowPrefab: MonoBehaviour, IPanelContainer, IWindowPrefab
    {
        public virtual void Show(Action listen)
        {
            gameObject.SetActive(true);
            if (listen != null)
                listen();
        }

        public virtual void Hide(Action onComplete)
        {
            gameObject.SetActive(false);
            if (onComplete != null)
                onComplete();
        }

        public abstract void Unlisten();
        public abstract void Attach(IPanel panel);
        public abstract void Detach(IPanel panel);
    }
}
