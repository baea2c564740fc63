/*
 * Fills the attention popup from localization keys. The title is "Popups.Alert.Header"
 * upper-cased, the attention line is "Popups.Alert.Attention", and the content is
 * "Popups.<uid>.Description"; for example, uid "Storm" reads "Popups.Storm.Description". Listen
 * routes the view's close action to the shared OnBack signal, and Unlisten detaches the view.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Windows.Panels;


namespace Survival.Windows {
    public class AlertAttentionPopupManager : AbstractWindowManager, IOpen<string>, IPopUp {
        private readonly UIAlertAttentionPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        
        public AlertAttentionPopupManager(UIAlertAttentionPopup view, OnBack onBack, LocalizationManager localization) : base(view) {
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
            var title = _localization.Get("Popups.Alert.Header").ToUpper();
            var content = _localization.Get("Popups." + uid + ".Description");
            var attention = _localization.Get("Popups.Alert.Attention");
            _view.Refresh(title, attention, content);
        }

        private void OnClose() {
            _onBack.Fire();
        }
    }
}
