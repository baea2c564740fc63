/*
 * Confirmation popup with close, cancel and OK buttons and a count label shown as count/max. On
 * Start it moves itself under the transform of the first UIHudController found in the scene.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Survival.Views.UIView
{
    public class UIBackToRaftPopup : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private GameObject _labels;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private Text _countObjects;

        private void Start()
        {
            // Setting parent this way keeps the popup's world position while moving it into the
            // HUD hierarchy.
            transform.parent = Object.FindObjectOfType<UIHudController>().transform;
        }

        public void SetCount(int count, int max)
        {
            // The labels are hidden entirely when max is 0 or less.
            _labels.SetActive(max > 0);
            // Negative counts are shown as 0; for example, count -3 with max 5 shows 0/5.
            if (count >= 0)
            {
                _countObjects.text = count + "/" + max;
            }
            else
            {
                _countObjects.text = "0/" + max;
            }
        }

        public void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            // The close action is also registered with the base window's close handling, so it
            // runs from both the button and that path.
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
