/*
 * Runs the popup shown when a storage runs out of space and lets the player buy more cells with
 * dublons. Open takes the storage, its type and up to two callbacks. Show compares the storage's
 * current size with the settings for that type, fills in the description and the next cost, and
 * then displays the window. Buying asks the dublon signal to subtract the cost; on success it runs
 * the extend callback and steps back. Every close path runs the decline callback first.
 */
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using System;
using Survival.Views;
using Containers;
using Survival.Controllers;
using Statistics.Signals;
using Survival.Signals;
using Survival.Drag;
using Survival.Helpers;
using Dublons.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class ExtendStoragePopupManager
        : AbstractWindowManager,
          IOpen<ExtendStoragePopupManager.Data>,
          IPopUp
    {
        /// <summary>
        /// Actions[0] is the extend callback and is required; Actions[1], when present and
        /// non-null, runs when the player declines.
        /// </summary>
        public class Data
        {
           public Action[]      Actions;
            public IStorage       Storage;
            public string         Type;
        }

        private readonly UINotEnoughSpacePopup _view;
        private readonly OnBack                _onBack;       
        private readonly LocalizationManager   _localization;
        private readonly ExtendableBackpackSettings _settings;
        private readonly DublonSignals         _dublonSignals;


        /// <summary>
        /// Cost and resulting size of the next extension, filled by RefreshNext.
        /// </summary>
        private int  _nextCost;
        private int  _nextSize;
        private Action _onExtend;
        private Action _onNotExtend;
        private IStorage _storage;
        private string _type;

        public ExtendStoragePopupManager(UINotEnoughSpacePopup view,
                                         OnBack        onBack,
                                         ExtendableBackpackSettings settings,
                                         LocalizationManager localization,
                                         DublonSignals dublonSignals)
            : base(view)
        {
            _view          = view;
            _onBack        = onBack;
            _localization  = localization;
            _settings      = settings;
            _dublonSignals = dublonSignals;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose, OnExtend, OnClose, OnBuyVideo, OnBuyVideoOrDublons);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public override void Show()
        {
            string description;
            // Requires Open to have run first, since RefreshNext reads the stored storage and
            // type.
            RefreshNext(out description);

            _view.Refresh(description,  _nextCost);

            base.Show();
        }

        private void OnBuyVideo()
        {
        }
        
        private void OnBuyVideoOrDublons()
        {
        }

        private void OnClose()
        {
            _onNotExtend();
            _onBack.Fire();
        }

        private void OnExtend()
        {
            // The last argument tags the purchase by storage type; e.g. a type "X" gives
            // "X_extension".
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, $"{_type}_extension");
        }

        private void OnEnoughDublons()
        {
            _onExtend();
            _onBack.Fire();
        }

        public void Open(Data data)
        {
            _onExtend = data.Actions[0];
            _storage = data.Storage;
            _type = data.Type;
            // A missing or null second action becomes a no-op, so OnClose can call it without a
            // check.
            if (data.Actions.Length < 2 || data.Actions[1] == null)
            {
                _onNotExtend = () => { };
                return;
            }
            _onNotExtend = data.Actions[1];
        }

        private void RefreshNext(out string description)
        {
            // At or above the maximum size for this type, the view is marked full and the plain
            // description is used; the next cost and size keep the values they already had.
            if (_storage.Cells.Length >= _settings.MaxSize(_type))
            {
                _view.InventoryFull(true);
                description =_localization.Get("Popups.NotEnoughSpace.Description");
                return;
            }
            else
            {
                _view.InventoryFull(false);  
                
                description = _localization.Get("Popups.NotEnoughSpaceEx.Description");
                int oldSpace =_storage.Cells.Length;
                _settings.Next(_type, _storage.Cells.Length, out _nextSize, out _nextCost);
                // The description's placeholder receives the number of cells gained; e.g. 20 cells
                // now and a next size of 30 give 10.
                int addedPlaces = _nextSize - oldSpace;
                description = string.Format(description, addedPlaces);
            }
        }
    }
}
