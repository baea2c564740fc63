/*
 * Popup shown when there is not enough inventory space, offering to extend it by paying, by
 * watching a video, or through a combined video-or-currency option. InventoryFull stores whether
 * the inventory is full, and Refresh reads that flag to decide which extend buttons show.
 * InventoryFull therefore has to be called before Refresh for the state to apply.
 */
using System;
using Acme.Gui;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UINotEnoughSpacePopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _description;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _cancelButton;
        [SerializeField] private UISimpleButton _extendButton;
        [SerializeField] private UISimpleButton _extendVideo;
        [SerializeField] private UISimpleButton _extendVideoOrDublons;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private Text _cost;

        /// <summary>
        /// Set only by InventoryFull; while true, Refresh hides every extend option.
        /// </summary>
        private bool _isFull;

        public void Listen(Action onOk, Action onCancel, Action onExtend,
            Action onClose, Action onVideo, Action onExtendVideoOrDublons)
        {
            _okButton.Listen(onOk);
            _cancelButton.Listen(onCancel);
            _extendButton.Listen(onExtend);
            _closeButton.Listen(onClose);
            _extendVideo.Listen(onVideo);
            _extendVideoOrDublons.Listen(onExtendVideoOrDublons);

            ListenClose(onClose);
        }

        public void InventoryFull(bool isFull)
        {
            _isFull = isFull;
            // The OK button is offered only when the inventory is full.
            _okButton.gameObject.SetActive(isFull);
        }

        public void Refresh(string description, int cost)
        {
            _description.text = description;

            if (_isFull)
            {
                _extendButton.Deactivate();
                _extendVideo.Deactivate();
                _extendVideoOrDublons.Deactivate();
                return;
            }
            
            // Cost selects the extend option: 0 shows the video button, a positive value shows the
            // paid button with its price (e.g. 30 shows 30), and a negative value shows the
            // video-or-currency button.
            if (cost == 0)
            {
                _extendButton.Deactivate();
                _extendVideoOrDublons.Deactivate();
                
                _extendVideo.Activate();
            }
            else if (cost > 0)
            {
                _extendButton.Activate();
                _extendVideo.Deactivate();
                _extendVideoOrDublons.Deactivate();
                
                _cost.Activate();
                _cost.text = cost.ToString();
            }
            else
            {
                _extendVideoOrDublons.Activate();
                _extendButton.Deactivate();
                _extendVideo.Deactivate();
            }
        }

        public override void Unlisten()
        {
            _okButton.Unlisten();
            _cancelButton.Unlisten();
            _extendButton.Unlisten();
            _extendVideo.Unlisten();
            _extendVideoOrDublons.Unlisten();
        }
    }
}
