/*
 * A popup that shows one prize item and its count, with optional reopen-progress text. The main
 * box and lottery windows both open it with a PrizeForMainBox. Open stores the prize. A negative
 * AgainCount hides the text; otherwise the localized "MainBox"/"Reopen" format is filled with
 * AgainCount and the length of the MainBox Costs array. The close button runs the prize's OnClose
 * callback before firing back, while the again button only fires back.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Boxes;
using UnityEngine;


namespace Survival.Windows
{
    public class MainBoxPrizeOpenManager : AbstractWindowManager, IOpen<MainBoxPrizeOpenManager.PrizeForMainBox>, IPopUp
    {
        private readonly Survival.Views.UIView.UIMainBoxPrizeOpen _view;
        private readonly LocalizationManager _localization;
        private readonly BoxSetting _setting;
        private readonly OnBack _onBack;

        private PrizeForMainBox _prize;

        public MainBoxPrizeOpenManager(Survival.Views.UIView.UIMainBoxPrizeOpen view, LocalizationManager localization, BoxSettings settings, OnBack onBack) : base(view)
        {
            _view = view;
            _localization = localization;
            _onBack = onBack;
            _setting = settings.Get("MainBox");
        }

        public override void Listen()
        {
            _view.Listen(OnAgain, OnClose);
        }

        private void OnClose()
        {
            // OnClose is null when the prize was built without a callback, hence the
            // null-conditional.
            _prize.OnClose?.Invoke();
            _onBack.Fire();
        }

        private void OnAgain()
        {
            // Fires back without running the prize's OnClose callback.
            _onBack.Fire();
        }

        public void Open(PrizeForMainBox value)
        {
            _prize = value;
            // The lottery window passes -1 here, so its prizes never show the reopen text.
            if (value.AgainCount < 0)
            {
                _view.HideAgainText();
            }
            else
            {
                // For example, AgainCount 1 with 3 Costs entries fills {0} with 1 and {1} with 3.
                _view.SetAgainText(string.Format(_localization.Get("MainBox", "Reopen", false), value.AgainCount, _setting.Costs.Length));
            }
            _view.SetItem(value.Item, value.Count);
        }
		
        /// <summary>
        /// Immutable prize data passed into Open. AgainCount below zero means "no reopen text".
        /// </summary>
        public class PrizeForMainBox
        {
            public readonly int AgainCount;
            public readonly Things.Models.Item Item;
            public readonly int Count;
            public readonly System.Action OnClose;
            public PrizeForMainBox(int againCount, Things.Models.Item item, int count, System.Action onClose = null)
            {
                AgainCount = againCount;
                Item = item;
                Count = count;
                OnClose = onClose;
            }
        }
    }
}
