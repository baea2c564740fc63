/*
 * Runs a box-opening window where each step costs the entry at the current index of the ArmyBox
 * cost list: zero means a rewarded video, and a positive value means subtracting dublons. A
 * successful open picks one random item from the Close2 drop container, shows it and sends it to
 * the inventory. The step advances only when the inventory reports enough space; the button then
 * shows the next price, or hides once the list is used up. Closing after at least one step removes
 * and destroys the drop container before going back.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Advertising.Enums;
using Boxes;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using DropContainers01;
using DropContainers01.Models;
using DropContainers01.Resource;
using Installers;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Savium;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class ArmyBoxOpenManager : AbstractWindowManager
    {
        private readonly UIArmyBoxOpenView _view;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;
        private readonly BoxSetting _setting;
        private readonly DropContainers _dropContainers;
        private readonly Items _items;
        private readonly AddItemGroup _addItems;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly DestroyDropContainer _destroyDropContainer;
        private readonly OnBack _onBack;
        private readonly InventoryObserver _inventoryObserver;
        /// <summary>
        /// Index into _setting.Costs for the next open; reset to 0 on every Show.
        /// </summary>
        private int _stepOpenPrize;
        /// <summary>
        /// Keeps the view callbacks from being subscribed twice when Show runs repeatedly.
        /// </summary>
        private bool _isListen;

        public ArmyBoxOpenManager(UIArmyBoxOpenView view, AdvertiseShow advertise, DublonSignals dublonSignals, BoxSettings settings, DropContainers dropContainers, Items items, AddItemGroup addItems, RemoveDropContainer removeDropContainer, DestroyDropContainer destroyDropContainer, OnBack onBack, InventoryObserver inventoryObserver) : base(view)
        {
            _view = view;
            _advertise = advertise;
            _dublonSignals = dublonSignals;
            _dropContainers = dropContainers;
            _items = items;
            _addItems = addItems;
            _removeDropContainer = removeDropContainer;
            _destroyDropContainer = destroyDropContainer;
            _onBack = onBack;
            _inventoryObserver = inventoryObserver;
            _setting = settings.Get("ArmyBox");
        }

        public override void Show()
        {
            base.Show();
            _stepOpenPrize = 0;
            _view.SetCoinsButton(_setting.Costs[0] != 0, _setting.Costs[0]);
            _view.ShowOpenButton(true);
            _view.ClearPrizes();
            ListenWindow();
        }

        private void ListenWindow()
        {
            if (_isListen)
            {
                return;
            }

            _view.ListenWindow(OnClose, OnVideo);
            _isListen = true;
        }

        public void UnlistenWindow()
        {
            if (!_isListen)
            {
                return;
            }

            _view.UnlistenWindow();
            _isListen = false;
        }

        private void OnClose()
        {
            if (_stepOpenPrize >= 1)
            {
                _removeDropContainer.Fire();
                _destroyDropContainer.Fire();
            }

            _onBack.Fire();
        }

        private void OnVideo()
        {
            // Room for one item is required before any video or payment starts.
            if (!_inventoryObserver.BackpackEnoughSpaceCountIs(1))
            {
                return;
            }

            if (_setting.Costs[_stepOpenPrize] == 0)
            {
                _advertise.ShowVideo("box", OnOpen);
            }
            else
            {
                // The payment path calls OnOpen only through its success callback, passing Success
                // explicitly.
                _dublonSignals.DublonSubtract.Fire(_setting.Costs[_stepOpenPrize], () => { OnOpen(Result.Success); }, null, "open_close2box");
            }
        }

        private void OnOpen(Result result)
        {
            if (result != Result.Success)
            {
                return;
            }

            DropContainerModel closedBox = _dropContainers.Get(TypeDropContainers.Close2);
            // Random.Range with int bounds excludes the maximum, so for 3 items the index is 0, 1
            // or 2.
            Item item = _items.Get(closedBox.Content.Items[UnityEngine.Random.Range(0, closedBox.Content.Items.Count)].Name);

            const int itemsInfo = 1;
            _view.AddPrizeForShow(item, itemsInfo);

            Cell cell = new Cell();
            cell.Put(item, itemsInfo);

            InventoryObserver.Data itemInformation = new InventoryObserver.Data()
            {
                Cells = new Cell[]
                {
                    cell
                },
                OnSpaceEnough = OnSpaceEnough,
                Placement = "ArmyBox"
            };

            _addItems.Fire(itemInformation);
        }

        private void OnSpaceEnough()
        {
            // Advancing only here means a full inventory keeps the step and price unchanged.
            _stepOpenPrize++;

            // E.g. with 3 costs, the third successful open makes the step 3 and hides the button,
            // so Costs is never indexed past its end.
            if (_stepOpenPrize >= _setting.Costs.Length)
            {
                _view.ShowOpenButton(false);
            }
            else
            {
                _view.SetCoinsButton(_setting.Costs[_stepOpenPrize] != 0, _setting.Costs[_stepOpenPrize]);
            }
        }

        /// <summary>
        /// Subscription happens in Show through ListenWindow instead.
        /// </summary>
        public override void Listen()
        {
        }
    }
}
