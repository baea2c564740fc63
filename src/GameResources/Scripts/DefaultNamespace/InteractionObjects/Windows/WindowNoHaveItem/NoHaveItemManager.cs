/*
 * Backs the window that lists items with counts. Open turns a dictionary of item key to count into
 * two parallel arrays, looking each key up in Items, and hands both arrays to the view. Listen
 * wires the view's close buttons to OnClose, which fires the OnBack signal.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Things.Models;
using Zenject;

namespace DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem
{
    public class NoHaveItemManager : AbstractWindowManager, IPopUp, IOpen<Dictionary<string, int>>
    {
        private readonly NoHaveItemView _view;
        private readonly OnBack _onBack;
        private readonly Items _items;

        public NoHaveItemManager(NoHaveItemView view,OnBack onBack,Items items ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _items = items;
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(Dictionary<string, int> value)
        {
            // Both arrays share the index i, so items[i] pairs with countItems[i], in the
            // dictionary's enumeration order.
            var items=new Item[value.Count];
            var countItems=new int[value.Count];

            var i = 0;
            
            foreach (var item in value)
            {
                items[i]=_items.Get(item.Key);
                countItems[i]=item.Value;
                i++;
            }
            
            _view.SetItems(items,countItems);
        }       
    }
}
