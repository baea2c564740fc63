/*
 * Popup that shows an icon for a purchased reward and closes through the back signal. Open hands
 * every field of PurchasePopupValue to the view.
 */
namespace Survival.Windows
{
    using Acme.Gui.Abstractions;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Survival.Views.UIView;

    public class PurchasePopupManager : AbstractWindowManager, IOpen<PurchasePopupManager.PurchasePopupValue>, IPopUp
    {
        private readonly UIPurchasePopup _view;
        private readonly OnBack _onBack;

        public PurchasePopupManager(UIPurchasePopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public void Open(PurchasePopupValue value)
        {
            // All five display options reach the view in a single call.
            _view.SetIcon(value.Icon, value.Quantity, value.IsBigIcon, value.IsMoney, value.IsSuperBox);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// Display options for the popup. The shorter constructors default IsSuperBox to false and
        /// Quantity to 0.
        /// </summary>
        public class PurchasePopupValue
        {
            public bool IsMoney;
            public bool IsBigIcon;
            public string Icon;
            public int Quantity;
            public bool IsSuperBox;

            public PurchasePopupValue(bool isMoney, bool isBigIcon, string icon)
            {
                IsMoney = isMoney;
                IsBigIcon = isBigIcon;
                Icon = icon;
                IsSuperBox = false;
                Quantity = 0;
            }

            public PurchasePopupValue(bool isMoney, bool isBigIcon, string icon, bool isSuperbox)
            {
                IsMoney = isMoney;
                IsBigIcon = isBigIcon;
                Icon = icon;
                IsSuperBox = isSuperbox;
                Quantity = 0;
            }
            /// <summary>
            /// The only constructor that sets a nonzero quantity.
            /// </summary>
            public PurchasePopupValue(bool isMoney, bool isBigIcon, string icon, bool isSuperbox, int quantity)
            {
                IsMoney = isMoney;
                IsBigIcon = isBigIcon;
                Icon = icon;
                IsSuperBox = isSuperbox;
                Quantity = quantity;
            }
        }
    }
}
