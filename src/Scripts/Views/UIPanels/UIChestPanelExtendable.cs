/*
 * Adds put-all and get-all switch buttons to the extendable inventory panel, wiring and unwiring
 * them together with the base panel's handlers.
 */
using System;
using Containers;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    public class UIChestPanelExtendable : UIInventoryPanelExtendable
    {
        [SerializeField]
        private UISwitchButton _putAllInChest;
        [SerializeField]
        private UISwitchButton _getAllFromChest;

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action onBuy, Action onBuyVideo, UIDragItem dragItem, Action onPut, Action onGet)
        {
            base.Listen(onInventory, onInventoryDrag, onBuy, onBuyVideo, dragItem);
            _putAllInChest.Listen(onPut);
            _getAllFromChest.Listen(onGet);
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _putAllInChest.Unlisten();
            _getAllFromChest.Unlisten();
        }

        /// <summary>
        /// The get state comes first in the parameters but is applied second, so callers must pass
        /// the get state and then the put state.
        /// </summary>
        public void RefreshButtons(bool stateGetButton, bool statePutButton)
        {
            _putAllInChest.Set(statePutButton);
            _getAllFromChest.Set(stateGetButton);
        }
    }
}
