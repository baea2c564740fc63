/*
 * Shows the superbox prize spin and hands out the result. Show builds a strip holding every
 * superbox prize repeated four times, picks the winning prize with a random draw from the superbox
 * container, and tells the view to spin to it. When the spin ends, the take button appears along
 * with the prize name. Taking the prize adds it through the shop manager, unpauses, goes back and,
 * unless the prize is the Dublon item, logs it and opens a purchase popup. _items and
 * _definedPrizeIndex are set in Show and read by every later step.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Garmerix;
using DefaultNamespace.ModernShop;
using DropContainers01;
using DropContainers01.Resource;
using GameAnalyticsSDK;
using Survival.Controllers;
using Survival.Views;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class SuperboxReceivePrizeManager : AbstractWindowManager
    {
        /// <summary>
        /// Number of copies of the full prize list in the strip, so 6 prizes give the view 24
        /// cells.
        /// </summary>
        private const int ROUNDS = 4;
        
        private readonly SuperboxWindowReceivePrize _view;
        private readonly OnBack _onBack;
        private readonly DropContainers _containers;
        private readonly Items _itemsDb;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly ModernShopManager _modernShop;
        private readonly PauseSettings _pauseSettings;
        private readonly AnalyticsRaft _analytics;

        private int _definedPrizeIndex;
        private List<DropContainers.ItemWithQuantity> _items;

        public SuperboxReceivePrizeManager(SuperboxWindowReceivePrize view, OnBack onBack, DropContainers containers, Items itemsDb,
            LocalizationManager localization, Transitions transitions, ModernShopManager modernShop, PauseSettings pauseSettings,
            AnalyticsRaft analytics) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _containers = containers;
            _itemsDb = itemsDb;
            _localization = localization;
            _transitions = transitions;
            _modernShop = modernShop;
            _pauseSettings = pauseSettings;
            _analytics = analytics;
        }

        public override void Show()
        {
            _view.ShowButton(false);
            CreateCells();
            base.Show();
            // Picked after the cells exist, so the index points into the _items list that
            // CreateCells has just loaded.
            _definedPrizeIndex = GetRandomPrizeIndex();
            var item = _itemsDb.Get(_items[_definedPrizeIndex].Item);
            _view.RotateCells(item.Icon, _items[_definedPrizeIndex].Quantity, OnEndRotate);
        }

        private void OnEndRotate()
        {
            _view.ShowButton(true);
            var quantity = _items[_definedPrizeIndex].Quantity;
            // The quantity is appended only when it is above 1; a quantity of 3 gives the name, a
            // space, "3" and the localized pieces word.
            var name = _localization.Get(_items[_definedPrizeIndex].Item, "Name");
            if (quantity > 1)
            {
                name += " " + quantity + _localization.Get("Text", "Pieces");
            }
            _view.EndRotate(_itemsDb.Get(_items[_definedPrizeIndex].Item).Icon, quantity, name);
        }

        private int GetRandomPrizeIndex()
        {
            // The drawn prize is matched to the list by item id only. The first matching entry
            // wins and its quantity is used, and an item missing from the list falls back to index
            // 0.
            var item = _containers.GetRandomPizeFromContainer(TypeDropContainers.SuperBox);
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].Item == item.Item)
                    return i;
            }
            return 0;
        }

        private void ShowChances()
        {
            var dictionary = new Dictionary<string, int>();
            for (int i = 0; i < 10000; i++)
            {
                var item = _containers.GetRandomPizeFromContainer(TypeDropContainers.SuperBox);
                if (dictionary.ContainsKey(item.Item))
                {
                    var chance = dictionary[item.Item];
                    chance++;
                    dictionary[item.Item] = chance;
                }
                else
                {
                    dictionary.Add(item.Item, 0);
                }
            }
            
            var sorted = from entry in dictionary orderby entry.Value descending select entry;
            foreach (var pair in sorted)
            {
            }
        }

        private void CreateCells()
        {
            // The mask is off while old cells are cleared and new ones created, and is switched
            // back on afterwards.
            _view.MaskEnabled(false);
            _view.ClearCells();
            _items = _containers.GetAllPrizes(TypeDropContainers.SuperBox);
            for (int i = 0; i < ROUNDS; i++)
            {
                for (int j = 0; j < _items.Count; j++)
                {
                    var item = _itemsDb.Get(_items[j].Item);
                    _view.CreateCell(item.Icon, _items[j].Quantity);
                }
            }
            _view.MaskEnabled(true);
        }

        public override void Listen()
        {
            _view.Listen(OnTake);
        }

        private void OnTake()
        {
            var exchange = new Survival.Controllers.InventoryObserver.ItemsExchange();
            exchange.Put(_items[_definedPrizeIndex].Item, _items[_definedPrizeIndex].Quantity);
            _modernShop.AddItems(exchange);
            _pauseSettings.Fire(false);
            _onBack.Fire();
            // Dublon prizes are still added above but skip the analytics event and the purchase
            // popup.
            if (_items[_definedPrizeIndex].Item == "Dublon")
            {
                return;
            }
            var item = _itemsDb.Get(_items[_definedPrizeIndex].Item);
            _analytics.SuperboxPrizeReceive(item.Uid.Uid);
            _transitions.PurchasePopup.Fire(new PurchasePopupManager.PurchasePopupValue(false, false, item.Icon, true,
                _items[_definedPrizeIndex].Quantity));
        }
        /// <summary>
        /// Holds the open signal for the purchase popup, taken from the WindowsController.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue> PurchasePopup;

            public Transitions(WindowsController windows)
            {
                PurchasePopup = windows.Window<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue>();
            }
        }
    }
}
