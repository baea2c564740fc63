/*
 * Fills the alert popup with "Popups.<uid>.Header" and "Popups.<uid>.Description" for the given
 * uid. Listen routes the view's close action to the shared OnBack signal, so closing behaves like
 * going back.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Windows.Panels;

namespace Survival.Windows {
    public class AlertPopupManager : AbstractWindowManager, IOpen<string>, IPopUp {
        private readonly UIAlertPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        
        public AlertPopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization) : base(view) {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen() {
            _view.Listen(OnClose);
        }

        public override void Unlisten() {
            _view.Unlisten();
        }

        public void Open(string uid) { 
            var header = _localization.Get("Popups." + uid + ".Header");
            // When the header lookup returns "No Translations" or "Exception", the generic
            // "Popups.Alert.Attention" text is used as the header instead.
            if (header == "No Translations" || header == "Exception") header = _localization.Get("Popups.Alert.Attention");
            var content = _localization.Get("Popups." + uid + ".Description");
            _view.Refresh(header, content);
        }

        private void OnClose() {
            _onBack.Fire();
        }
    }
}
