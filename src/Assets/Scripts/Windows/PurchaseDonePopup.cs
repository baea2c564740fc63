/*
 * Confirmation popup shown after a purchase. Open inspects the first reward of the goods: a
 * "Dublon" product is looked up as an in-app purchase item by the goods uid, and anything else
 * becomes a shop thing built from the items database and the reward amount. Show then displays
 * whichever was stored. Open must run before Show.
 */
namespace Survival.Windows
{
    using Acme.Gui.Abstractions;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Survival.Views.UIView;
    using Acme.Market;
    using Things.Models;
    using Acme.Localization.Controllers;
    using DefaultNamespace.ModernShop;

    public class PurchaseDonePopupManager : AbstractWindowManager, IOpen<Goods>, IPopUp
    {
        private readonly PurchaseDonePopup _view;
        private readonly OnBack _onBack;
        private readonly IAPsDataBase _db;
        private readonly Items _itemsDb;
        private readonly LocalizationManager _localization;
        private IAPItem _iapItem;
        private ModernShopView.Thing _normalItem;

        public PurchaseDonePopupManager(PurchaseDonePopup view, OnBack onBack, IAPsDataBase db, Items itemsDb, LocalizationManager localization)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _db = db;
            _itemsDb = itemsDb;
            _localization = localization;
        }

        public override void Unlisten()
        {
            base.Unlisten();
            // Clearing the in-app item lets the next Open for a non-dublon purchase fall through
            // to the normal-item branch in Show.
            _iapItem = null;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose);
        }

        public override void Show()
        {
            // With no view bound, nothing is shown.
            if (_view == null)
            {
                return;
            }

            base.Show();

            if (_iapItem != null)
            {
                // In-app items show their icon and first reward amount with the flag set to true
                // and an empty name.
                _view.Set(_iapItem.Icon_id, _iapItem.Rewards[0].Amount, true, string.Empty);
            }
            else
            {
                // Normal items show the item icon and quantity with the localized "Name" entry for
                // their uid.
                _view.Set(_normalItem.Item.Icon, _normalItem.Quantity, false,
                    _localization.Get(_normalItem.Item.Uid.Uid, "Name", false));
            }
        }

        public void Open(Goods item)
        {
            if (item.Reward[0].Product.Uid == "Dublon")
            {
                _iapItem = _db.Get(item.Uid);
            }
            else
            {
                _normalItem = new ModernShopView.Thing(_itemsDb.Get(item.Reward[0].Product.Uid), item.Reward[0].Amount);
            }
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
