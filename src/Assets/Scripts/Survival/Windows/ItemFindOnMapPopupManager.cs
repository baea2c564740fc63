/*
 * A popup that shows an item's localized name, description and icons, and fires back when it is
 * closed. Open builds the localization keys from the item's Uid.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    public class ItemFindOnMapPopupManager : AbstractWindowManager, IOpen<Item>, IPopUp
    {
        private readonly UIItemFindOnMapPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public ItemFindOnMapPopupManager(UIItemFindOnMapPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(Item item)
        {
            // For an item whose Uid is "Axe", the keys are "Axe.Name" and "Axe.Description". Only
            // the name is upper-cased.
            var name = _localization.Get($"{item.Uid.Uid}.Name").ToUpper();;
            var desc = _localization.Get($"{item.Uid.Uid}.Description");
            _view.Refresh(name,desc);
            _view.SetIcon(item.Icon, item.BackgroundIcon);
        }
    }
}
