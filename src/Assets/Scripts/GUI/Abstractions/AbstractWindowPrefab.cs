/*
 * Window view base that toggles its GameObject and lets a subclass register one close action,
 * triggered by releasing Escape.
 */
using System;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    public abstract class AbstractWindowPrefab : MonoBehaviour, IWindowPrefab
    {
        public abstract void Unlisten();

        protected Action _onCloseThisWindow;

        public virtual void Show(Action listen)
        {
            if (gameObject != null)
                gameObject.SetActive(true);
            if (listen != null)
                listen();
        }

        public virtual void Hide(Action onComplete)
        {
            try
            {
                if (gameObject!=null)
                    gameObject.SetActive(false);
                // Clearing here keeps a hidden window from reacting to Escape.
                _onCloseThisWindow = null;

                if (onComplete != null)
                    onComplete();
            }
            catch (Exception e)
            {
                // Errors, including those thrown by onComplete, are logged and then rethrown to
                // the caller.
                Debug.LogError(e);
                throw;
            }
        }

        protected void ListenClose(Action onClose)
        {
            _onCloseThisWindow = onClose;
        }

        private void LateUpdate()
        {
            // Checked each frame while the window is active. The action is cleared after it fires,
            // so one key release closes the window once until ListenClose is called again.
            if (!Input.GetKeyUp(KeyCode.Escape) || _onCloseThisWindow == null) return;

            _onCloseThisWindow();
            _onCloseThisWindow = null;
        }
    }
}
