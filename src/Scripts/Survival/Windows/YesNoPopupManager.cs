/*
 * Shows a localized yes/no popup whose texts come from the Uid in the data and whose answers run
 * caller-supplied actions. The back signal closes the popup either before or after the yes action
 * runs.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class YesNoPopupManager : AbstractWindowManager, IOpen<YesNoPopupManager.Data>, IPopUp
    {
        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private Action _onYes;
        private Action _onNo;
        private bool _yesAfter;

        public YesNoPopupManager(YesNoPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        public void Open(Data data)
        {
            _onYes = data.OnYes;
            _onNo = data.OnNo;
            _yesAfter = data.YesAfter;
            var description = _localization.Get("Popups." + data.Uid + ".Description");
            var header = _localization.Get("Popups."+ data.Uid +".Header");
            if (header.Equals("No Translations") || header.Equals("Exception"))
            {
                header = _localization.Get("Popups.Alert.Attention");
            }
            // Only the header is upper-cased, and the description has no fallback text.
            _view.Refresh(description, header.ToUpper());
            _view.SetGrayButtons(data.GrayIcons);
        }

        private void OnYes()
        {
            // With YesAfter false the yes action runs before the back signal closes the popup; by
            // default it runs after.
            if (!_yesAfter)
            {
                _onYes();  
            }
            _onBack.Fire();
            if (_yesAfter)
            {
                _onYes(); 
            }
        }

        private void OnNo()
        {
            _onBack.Fire();
            // The no action always runs after closing and may be null.
            _onNo?.Invoke();
        }
        
        public class Data
        {
            /// <summary>
            /// No-op defaults let callers set only the actions they need; OnYes is invoked without
            /// a null check.
            /// </summary>
            public Action OnYes = () => { };
            public Action OnNo = () => { };
            public string Uid;
            public bool YesAfter = true;
            public bool GrayIcons;
        }
    }
}
