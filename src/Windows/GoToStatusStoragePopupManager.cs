/*
 * Runs a popup about a full storage that can send the player to the status storage. Open builds
 * the header, description and object name from localization keys made from the uid. OK marks that
 * uid as the status storage and then moves on to the backpack window.
 */
using Acme.Gui.Controllers;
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
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class GoToStatusStoragePopupManager
        : AbstractWindowManager,
          IOpen<string>,
          IPopUp
    {
        public class Transitions
        {
            /// <summary>
            /// Opening signal for the backpack window, created from the windows controller with a
            /// string argument.
            /// </summary>
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController windows)
            {

                Backpack  = windows.Window<BackpackManager, string>();
            }
        }

        private readonly UIGoToStatusStoragePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly StationManager _stationManager;
        
        private string _uid;
            
        public GoToStatusStoragePopupManager(UIGoToStatusStoragePopup view, 
                                             OnBack onBack,
                                             Transitions transitions,
            StationManager stationManager,
            LocalizationManager localization)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _transitions = transitions;
            _stationManager = stationManager;
        }

        public override void Listen()
        {
            _view.Listen(OnOk, OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public void Open(string uid)
        {
            _uid = uid;
           // Keys are built by joining strings; e.g. uid "Chest" reads "Popups.FullChest.Header",
           // "Popups.Chest.Description" and "Chest.Name", and the header is upper-cased.
           string header = _localization.Get("Popups.Full" + _uid + ".Header").ToUpper();
           string description = _localization.Get("Popups." + _uid + ".Description");
           string objectName = _localization.Get(_uid + ".Name");
            _view.Refresh(header,description,objectName);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnOk()
        {
            _stationManager.SetStatusStorage(_uid);
            // Back fires twice, stepping back two windows, before the backpack opens with the
            // "StatusStorage" argument.
            _onBack.Fire();
            _onBack.Fire();
            _transitions.Backpack.Fire("StatusStorage");
        }
        
    }
}
