/*
 * Single-button popup that reparents itself under the scene's HUD controller when it starts, and
 * forwards its optional close and OK buttons to callbacks.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIPopupWindow1Button : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _ok;

        private void Start()
        {
            ToControl();
        }

        /// <summary>
        /// Virtual so that a subclass can choose another parent; the base version requires an
        /// active UIHudController in the scene.
        /// </summary>
        protected virtual void ToControl()
        {
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }
        
        public void Listen(Action onClose, Action onOk)
        {
            // Either button may be left unassigned; the close callback is registered with the
            // window only when a close button exists.
            if (_close != null)
            {
                _close.Listen(onClose);
                ListenClose(onClose);
            }

            if (_ok != null)
            {
                _ok.Listen(onOk);
            }
        }

        public override void Unlisten()
        {
            if (_close != null)
            {
                _close.Unlisten();
            }

            if (_ok != null)
            {
                _ok.Unlisten();
            }
        }
    }
}
