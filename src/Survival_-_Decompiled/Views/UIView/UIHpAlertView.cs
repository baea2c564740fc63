/*
 * Low-health alert that shows the current HP value and either an OK button or a canopy button that
 * leads to the inventory. ShowButton makes exactly one of those two visible.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIHpAlertView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _canopy;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private Text _hpText;

        public void Listen(Action onClose, Action onInventory)
        {
            _close.Listen(onClose);
            // OK only closes the alert, sharing the close callback; only the canopy button runs
            // onInventory.
            _ok.Listen(onClose);
            ListenClose(onClose);
            _canopy.Listen(onInventory);
        }

        public override void Unlisten()
        {
            _ok.Unlisten();
            _close.Unlisten();
            _canopy.Unlisten();
        }

        public void SetHp(int count)
        {
            _hpText.text = count.ToString();
        }

        public void ShowButton(bool canopyShow)
        {
            _canopy.gameObject.SetActive(canopyShow);
            _ok.gameObject.SetActive(!canopyShow);
        }
    }
}
