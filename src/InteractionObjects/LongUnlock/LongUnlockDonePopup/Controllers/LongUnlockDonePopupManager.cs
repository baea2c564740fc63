/*
 * Window manager for the done popup: Open passes the header, description and dublon amount to the
 * view, and Listen binds its close buttons to firing OnBack.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

namespace InteractionObjects.LongUnlock
{
    public class LongUnlockDonePopupManager : AbstractWindowManager, IOpen<LongUnlockDonePopupManager.LongUnlockDoneData>, IPopUp
    {
        /// <summary>
        /// Payload that LongUnlockManager fills with localized texts and the lock's dublon reward
        /// when it opens this popup.
        /// </summary>
        public class LongUnlockDoneData
        {
            public string Header;
            public string Description;
            public int AmountDublon;

            public LongUnlockDoneData(string header, string description, int amountDublon)
            {
                Header = header;
                Description = description;
                AmountDublon = amountDublon;
            }
        }

        private readonly LongUnlockDonePopupWindow _view;
        private readonly OnBack _onBack;
        LongUnlockDoneData _data;

        public LongUnlockDonePopupManager(LongUnlockDonePopupWindow view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }
        
        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        /// <summary>
        /// Closing goes through the shared OnBack signal rather than closing the view directly.
        /// </summary>
        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// Keeps the latest payload in _data and writes it into the view straight away.
        /// </summary>
        public void Open(LongUnlockDoneData value)
        {
            _data = value;
            _view.Set(value.Header,value.Description,value.AmountDublon);
        }
        
    }
}
