/*
 * Popup saying that a status storage is missing, with a button that leads into crafting. Open
 * builds the header and description from localization keys that embed the uid; for uid X it looks
 * up Popups.NoX.Header, upper-cased, and Popups.NoX.Description. Ok fires back twice and then
 * opens the crafting window on the Decorative category with the same uid.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using System;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class BuildStatusStoragePopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIGoToStatusStoragePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        /// <summary>
        /// Set by Open and reused by OnOk, so Open must run before Ok is pressed.
        /// </summary>
        private string _uid;

        public BuildStatusStoragePopupManager(UIGoToStatusStoragePopup view, OnBack onBack, Transitions transitions, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _transitions = transitions;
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
            string header = _localization.Get($"Popups.No{uid}.Header").ToUpper();
            string description = _localization.Get($"Popups.No{uid}.Description");
            string confirm = _localization.Get("NoBoatWindow.ButtonBuild");
            _view.Refresh(header, description, confirm);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnOk()
        {
            _onBack.Fire();
            _onBack.Fire();
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue("Decorative", _uid));
        }

        /// <summary>
        /// Built from the windows controller so the popup can open crafting with a typed value.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;

            public Transitions(WindowsController windows)
            {
                Crafting = windows.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
            }
        }
    }
}
