/*
 * Drives the backpack info popup. On Show it compares the backpack's cell count with the
 * configured maximum for "Backpack" to pick a full or extendable state, and fills the level and
 * capacity texts. While the backpack can still grow, Show also caches the next size and cost from
 * the settings, and the extend button charges that cost in dublons. A successful charge fires
 * InventoryNext and closes the popup. The video button closes the popup first and then hands off
 * to the drag inventory manager's video purchase.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Dublons.Signals;
using Survival.Drag;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Zenject;

namespace Survival.Windows.Panels
{
    public class BackpackInfoManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackpackInfoPanel _view;
        private readonly OnBack _onBack;
        private readonly ExtendableBackpackSettings _settings;
        /// <summary>
        /// Backpack storage, chosen by the "backpack" injection id; only its cell count is read
        /// here.
        /// </summary>
        private readonly IStorage _inventory;
        private readonly InventoryNext _inventoryNext;
        private readonly DublonSignals _dublonSignals;
        private readonly DragInventoryManagerExtendable _dragInventoryManagerExtendable;
        
        private int _nextSize;
        /// <summary>
        /// Cached by RefreshNext during Show; when the backpack is already full it keeps its last
        /// value, which is 0 if it was never computed.
        /// </summary>
        private int _nextCost;
        
        public BackpackInfoManager(UIBackpackInfoPanel view,
            OnBack onBack,
            ExtendableBackpackSettings settings,
            
            [Inject(Id = "backpack")]
            IStorage inventory,
            InventoryNext inventoryNext,
            DublonSignals dublonSignals,
            DragInventoryManagerExtendable dragInventoryManagerExtendable
            ) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _settings = settings;
            _inventory = inventory;
            _inventoryNext = inventoryNext;
            _dublonSignals = dublonSignals;
            _dragInventoryManagerExtendable = dragInventoryManagerExtendable;
        }

        public override void Listen()
        {
            // Three of the view's five callbacks only close the popup; the second one extends the
            // backpack and the last one starts the video path.
            _view.Listen(OnClose, OnExtend, OnClose, OnClose, OnVideo);
        }

        public override void Show()
        {
            base.Show();
            string level;
            string count;
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.InventoryFull(true);
                level = _settings.Maxlevel("Backpack").ToString();
                count = _settings.MaxSize("Backpack").ToString();
            }
            else
            {
                RefreshNext();
                _view.InventoryFull(false);
                level = _settings.CurrentLevel("Backpack", _inventory.Cells.Length).ToString();
                count = _inventory.Cells.Length.ToString();
            }
            // Example: 24 cells at level 2, with max level 5 and max size 40, yields "2/5" and
            // "24/40"; when the backpack is full, both texts show the maxima.
            level = level + "/" + _settings.Maxlevel("Backpack");
            count = count + "/" + _settings.MaxSize("Backpack");
            _view.SetText(level, count, _nextCost);
        }
        
        private void OnVideo()
        {
            OnClose();
            _dragInventoryManagerExtendable.OnBuyVideo();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnExtend()
        {
            _dublonSignals.DublonSubtract.Fire(_nextCost,
                OnEnoughDublons,
                null,
                "backpack_extension");
        }

        private void OnEnoughDublons()
        {
            _inventoryNext.Fire();
            OnClose();
        }

        private void RefreshNext()
        {
            _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost );
        }
    }
}
