/*
 * Window for a prize box that can be opened for free, after a video, or for a price. SetCost picks
 * which one of the three open buttons is visible from a coded cost, and SetClose hides all three
 * at once. SetPrizes fills a fixed set of slots with the box contents, and SetTimer drives a
 * countdown label.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using static Survival.Windows.MainBoxPrizeOpenManager;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UILotteryBoxWindow : AbstractWindowPrefab
    {
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private Text _timer;
        
        [Header("Buttons")]
        [SerializeField] private UISimpleButton[] _close;
        [SerializeField] private UISimpleButton _openFree;
        [SerializeField] private UISimpleButton _openVideo;
        [SerializeField] private UISimpleButton _open;
        [SerializeField] private Text _cost;
        [SerializeField] private Text _description;

        public void Listen(Action onClose, Action onOpenFree, Action onOpenVideo, Action onOpen)
        {
            // Assumes _close holds at least two buttons; both report to the same close callback.
            _close[0].Listen(onClose);
            _close[1].Listen(onClose);
            _openFree.Listen(onOpenFree);
            _openVideo.Listen(onOpenVideo);
            _open.Listen(onOpen);
        }
        
        public override void Unlisten()
        {
            _close[0].Unlisten();
            _close[1].Unlisten();
            _openFree.Unlisten();
            _openVideo.Unlisten();
            _open.Unlisten();
        }

        public void SetCost(int cost)
        {           
            _close[1].Deactivate();
            // Cost codes: 0 shows the video button, -1 shows the free button, and any other value
            // shows the paid button with that value as its price, e.g. 50 shows the paid button
            // reading 50.
            if (cost == 0)
            {
                _openFree.Deactivate();
                _openVideo.Activate();
                _open.Deactivate();
            }
            else if (cost == -1)
            {
                _openFree.Activate();
                _openVideo.Deactivate();
                _open.Deactivate();
            }
            else
            {
                _openFree.Deactivate();
                _openVideo.Deactivate();
                _open.Activate();
                _cost.text = cost.ToString();
            }
        }

        public void SetClose()
        {
            _openFree.Deactivate();
            _openVideo.Deactivate();
            _open.Deactivate();
        }

        public void SetTimer(string timer)
        {
            // While the label is inactive, the call only activates it and drops the text, so the
            // new value first appears on the following call.
            if (_timer.isActiveAndEnabled)
            {
                _timer.text = timer;
            }
            else
            {
                _timer.Activate();           
            }
        }
        
        public void DeactivateTimer()
        {
            _timer.Deactivate();
        }

        public void SetPrizes(List<PrizeForMainBox> prizes)
        {
            // Every slot is hidden first so that slots filled by a longer earlier list disappear;
            // prizes must not outnumber the slots, or indexing past the array throws.
            foreach (var slot in _slots)
            {
                slot.Deactivate();
            }

            for (var i = 0; i < prizes.Count; i++)
            {
                _slots[i].Activate();
                _slots[i].Set(prizes[i].Item, prizes[i].Count, true, -1);
            }
        }
    }
}
