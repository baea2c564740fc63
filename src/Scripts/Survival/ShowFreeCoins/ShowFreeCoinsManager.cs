/*
 * Drives the free-coins HUD panel from two signals it subscribes to in its constructor: Set shows
 * the panel unless sandbox mode is on or the count is zero, and Hide hides it. The first Set that
 * shows the panel also writes a reward amount into the panel text. That amount comes from the
 * first goods entry whose Uid contains coins_video. Attach puts the panel last among its parent's
 * children and starts it hidden. A button press opens the VideoForDublons window with the reward
 * amount and a Yes callback that calls RegularIAPsManager.OnVideo.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Save;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;
using Enumerable = System.Linq.Enumerable;

namespace Survival.ShowFreeCoins
{
    public class ShowFreeCoinsManager : IHud, IPanel
    {
        public string Uid => "ShowFreeCoins";
        
        private readonly ShowFreeCoinsPanel _panel;
        private readonly Transitions _transitions;
        private readonly RegularIAPsManager _regularIaPsManager;
        private readonly GoodsDataBase _goods;
        
        private Goods _coinGoods;
        
        public ShowFreeCoinsManager
        (
            ShowFreeCoinsPanel panel, 
            Transitions transitions,
            Hide hide,
            Set set,
            RegularIAPsManager regularIaPsManager,
            GoodsDataBase goods
        )
        {
            _panel = panel;
            _transitions = transitions;
            _regularIaPsManager = regularIaPsManager;
            _goods = goods;

            set.Listen(OnSet);
            hide.Listen(OnHide);
        }

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
            OnHide();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            _panel.Listen(OnButton);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        private void OnButton()
        {
            var data = new ItemsPurchasePopupManager.Data();
            data.OnYes = () =>
            {
                _regularIaPsManager.OnVideo();
            };

            var list = Enumerable.ToList(_goods.All);
            // Looked up again on every press, without relying on _coinGoods, so a press works even
            // before any Set. If no entry matches, Find returns null and reading Reward throws a
            // NullReferenceException.
            var key = list.Find(x => x.Uid.Contains("coins_video"));
            data.Value = key.Reward[0].Amount;
            _transitions.VideoForDublons.Fire(data);
        }

        private void OnSet(int count, int max)
        {
            if (SaveGameManager.SandboxEnabled || count == 0)
            {
                OnHide();
                return;
            }

            // _coinGoods caches the lookup, so the panel text is written only once. Later Set
            // calls only show the panel, whatever count they carry.
            if (_coinGoods== null)
            {
                var list = Enumerable.ToList(_goods.All);
                _coinGoods = list.Find(x => x.Uid.Contains("coins_video"));
                _panel.Set(_coinGoods.Reward[0].Amount);
            }
            _panel.Show(true);
        }

        private void OnHide()
        {
            _panel.Show(false);
        }
        
        #region Signals-----------------------------------------

        /// <summary>
        /// Asks the WindowsController for an opener of the VideoForDublonsManager window that takes
        /// ItemsPurchasePopupManager.Data.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<VideoForDublonsManager, ItemsPurchasePopupManager.Data> VideoForDublons;
            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                VideoForDublons = window.Window<VideoForDublonsManager, ItemsPurchasePopupManager.Data>();
            }
        }

        /// <summary>
        /// Carries two ints in the same order as OnSet's parameters, count then max.
        /// </summary>
        public class Set : Signal<int, int, Set>{}

        public class Hide : Signal<Hide>{}

        #endregion Signals---------------------------------------
    }
}
