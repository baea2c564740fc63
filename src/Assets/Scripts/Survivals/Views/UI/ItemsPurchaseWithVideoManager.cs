/*
 * A popup that offers to buy missing items either with coins or by watching a video, with a
 * shortcut to the bank. Open stores the caller's two callbacks and configures the view from
 * Data.Cost. The video button shows only when the cost is under 10, and the description switches
 * between two localized variants at the same threshold. Choosing coins or video fires back first
 * and then runs the matching callback; closing only fires back.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class ItemsPurchaseWithVideoManager : AbstractWindowManager, IOpen<ItemsPurchaseWithVideoManager.Data>, IPopUp
    {
        private readonly Survival.Views.UIView.UIItemPurchseWithVideoPopup _view;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private Action _onCoins;
        private Action _onVideo;
        public ItemsPurchaseWithVideoManager(Survival.Views.UIView.UIItemPurchseWithVideoPopup view, Transitions transitions, LocalizationManager localization) : base(view)
        {
            _view = view;
            _localization = localization;
            _transitions = transitions;
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnCoins, OnClose, OnShop);
        }

        private void OnClose()
        {
            _transitions.OnBack.Fire();
        }
        public void Open(Data data)
        {
            _onCoins = data.OnCoins;
            _onVideo = data.OnVideo;
            
            _view.SetCost(data.Cost);
            _view.SetCells(data.Items);
            // Cost 9 shows the video button with "Variant2". Cost 10 hides it and uses "Variant1".
            _view.SetVisibleVideoButton(data.Cost < 10);
            _view.SetDescription(data.Cost >= 10 ? _localization.Get("PurchseWithVideo", "Variant1", false) : _localization.Get("PurchseWithVideo", "Variant2", false));
        }
        /// <summary>
        /// Opens the bank on its "Resources" section without firing back, so this popup is not
        /// dismissed first.
        /// </summary>
        private void OnShop() => _transitions.Bank.Fire("Resources");

        private void OnVideo()
        {
            _transitions.OnBack.Fire();
            // The null-conditional covers callers that set OnVideo to null in Data.
            _onVideo?.Invoke();
        }

        private void OnCoins()
        {
            _transitions.OnBack.Fire();
            // As with video, the popup is dismissed before the coin callback runs.
            _onCoins?.Invoke();
        }
        
        public class Data
        {
            public int Cost;
            public List<Ingredient> Items;
            public Action OnCoins = () => { };
            /// <summary>
            /// Both callbacks default to no-ops.
            /// </summary>
            public Action OnVideo = () => { };
        }

        public class Transitions
        {
            public readonly OpenSignal<BankManager, string> Bank;
            public readonly OnBack OnBack;

            public Transitions(WindowsController windowsController, OnBack onBack)
            {
                Bank = windowsController.Window<BankManager, string>();
                OnBack = onBack;
            }
        }
    }
}
