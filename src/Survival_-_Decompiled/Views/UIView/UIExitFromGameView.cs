/*
 * Two-button confirmation popup shown before leaving the game. Its Listen override wires the
 * inherited close, cancel and OK buttons and moves the popup to the end of its siblings.
 */
using System;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIExitFromGameView : UIPopupWindow2Buttons
    {
        [SerializeField] private GameObject _main;
        [SerializeField] private GameObject _crossPromoMain;

        public override void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);

            // Being the last sibling makes it draw above other UI under the same parent.
            transform.SetAsLastSibling();
        }

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}
