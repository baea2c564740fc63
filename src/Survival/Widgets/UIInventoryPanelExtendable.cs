/*
 * A panel around a drag container display, with a buy button and a video-buy button. Listen wires
 * the container and both buttons and keeps the container callbacks and drag item, so SetInventory
 * can wire a newly initialized storage to the same handlers. Unlisten clears the callbacks, so
 * later SetInventory calls no longer wire them.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIInventoryPanelExtendable : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private UISimpleButton _buy;
        [SerializeField] private UISimpleButton _buyVideo;
        [SerializeField] private Text _cost;
        [SerializeField] private RectTransform _buttons;

        private Action<int, IStorage> _onClick;
        private Action<int, IStorage> _onDrag;
        private UIDragItem _dragItem;

        public void SetInventory(IStorage storage)
        {
            _inventory.Initialize(storage);
            // Only the click callback is checked, so a Listen call with a null click handler also
            // skips this rewiring.
            if (_onClick != null)
                _inventory.Listen(_onClick, _onDrag, _dragItem);
        }

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action onBuy,
            Action onBuyVideo, UIDragItem dragItem)
        {
            _onClick = onInventory;
            _onDrag = onInventoryDrag;
            _dragItem = dragItem;
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _buy.Listen(onBuy);
            _buyVideo.Listen(onBuyVideo);
        }

        public override void Unlisten()
        {
            _onClick = null;
            _onDrag = null;
            _inventory.Unlisten();
            _buy.Unlisten();
            _buyVideo.Unlisten();
        }

        public void SetBlink(bool cond, int index)
        {
            // The index must fall within the container's cells.
            _inventory.Cells[index].SetBlink(cond);
        }

        public void SetButtonVisible(bool buy, bool video, float height)
        {
            _buy.gameObject.SetActive(buy);
            _buyVideo.gameObject.SetActive(video);
            // The button strip collapses to zero height when both buttons are hidden and otherwise
            // takes the given height.
            _buttons.sizeDelta = new Vector2(_buttons.sizeDelta.x, buy || video ? height : 0f);
        }

        public void Refresh(int cost, IStorage storage)
        {
            // Shows the cost without its sign, so -50 reads "50".
            _cost.text = Mathf.Abs(cost).ToString();
        }

        public void Refresh()
        {
            _inventory.Refresh();
        }
    }
}
