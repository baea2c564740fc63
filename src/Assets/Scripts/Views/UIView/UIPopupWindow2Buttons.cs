/*
 * Sliding popup with close, cancel and OK buttons, whose fields and Listen are open to subclasses;
 * Listen wires each button to its own callback and Unlisten releases all three.
 */
using System;
using Acme.Gui;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Views.UIView
{
    public class UIPopupWindow2Buttons : SlidingWindowPrefab
    {
        // ReSharper disable once InconsistentNaming
        [SerializeField] protected UISimpleButton _close;
        // ReSharper disable once InconsistentNaming
        [SerializeField] protected UISimpleButton _cancel;
        // ReSharper disable once InconsistentNaming
        [SerializeField] protected UISimpleButton _ok;

        public virtual void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            // onClose is also passed to the window's ListenClose, alongside the close button.
            ListenClose(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
        }
        
        public override void Unlisten()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
