/*
 * Runs the backpack upgrade window. Listen wires five buttons to caller actions and brings the
 * window to the front. SetText and InventoryFull then choose which buttons appear, based on the
 * upgrade cost and on whether the inventory is full.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIBackpackInfoPanel : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private UISimpleButton _extend;
        [SerializeField]
        private UISimpleButton _cancel;
        [SerializeField]
        private UISimpleButton _ok;
        [SerializeField]
        private UISimpleButton _video;
        [SerializeField]
        private Text _backpackLevel;
        [SerializeField]
        private Text _slots;
        [SerializeField]
        private Text _cost;
        
        public void Listen(Action onClose, Action onExtend, Action onCancel, Action onOk, Action onVideo)
        {
            _close.Listen(onClose);
            _extend.Listen(onExtend);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            _video.Listen(onVideo);
            
            // Moves the window to the end of its parent's children so it draws above its siblings.
            transform.SetAsLastSibling();
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _extend.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
            _video.Unlisten();
        }

        public void SetText(string levels, string slots, int cost)
        {
            _backpackLevel.text = levels;
            _slots.text = slots;
            
            // A positive cost offers the paid upgrade with its price. Zero or less offers the
            // video button instead and leaves the previous cost text as it was; for example, cost
            // 0 hides _extend and shows _video.
            if (cost > 0)
            {
                _cost.text = cost.ToString();
                _extend.Activate();
                _video.Deactivate();
            }
            else
            {
                _extend.Deactivate();
                _video.Activate();
            }
        }

        /// <summary>
        /// When the inventory is full, only OK is offered. Otherwise cancel and extend are shown
        /// and OK is hidden.
        /// </summary>
        public void InventoryFull(bool isFull)
        {
            _ok.gameObject.SetActive(isFull);
            _cancel.gameObject.SetActive(!isFull);
            _extend.gameObject.SetActive(!isFull);
        }
    }
}
