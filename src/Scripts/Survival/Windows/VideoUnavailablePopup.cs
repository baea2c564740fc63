/*
 * Shows a popup offering a prize when a video is unavailable. Each Listen draws a random item and
 * quantity from the Support_Item drop container and shows it, or hides the slot when nothing is
 * drawn. Taking grants the drawn item through AddItem before closing; closing alone grants
 * nothing.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DropContainers01;
using DropContainers01.Resource;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    public class VideoUnavailablePopup : AbstractWindowManager, IPopUp
    {
        private readonly UIVideoUnavailablePopup _view;
        private readonly OnBack _onBack;
        private readonly DropContainers _dropContainers;
        private readonly Items _items;
        private readonly AddItem _addItem;
        
        private DropContainers.ItemWithQuantity _item;
        
        public VideoUnavailablePopup(UIVideoUnavailablePopup view, OnBack onBack, DropContainers dropContainers, Items items, AddItem addItem) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _dropContainers = dropContainers;
            _items = items;
            _addItem = addItem;
        }

        public override void Listen()
        {
            _view.Listen(OnTake, OnClose);
            // The prize is drawn here, so each Listen replaces the previous prize with a new one.
            FindAndFillPrize();
        }

        private void FindAndFillPrize()
        {
            _item = _dropContainers.GetRandomPizeFromContainer(TypeDropContainers.Support_Item);
            if (_item == null)
            {
                _view.ShowSlot(false);
                return;
            }
            // Maps the drawn item id to its thing for the slot display.
            var thing = _items.Get(_item.Item);
            _view.SetSlot(thing, _item.Quantity);
        }

        private void OnTake()
        {
            // With no prize drawn, Take only closes the popup.
            if (_item != null)
            {
                _addItem.Fire(_item.Item, _item.Quantity);
            }
            OnClose();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
