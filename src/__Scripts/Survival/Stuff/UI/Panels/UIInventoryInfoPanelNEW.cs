/*
 * Inventory info panel that binds two drag container displays to storages: the right column to
 * equipment, and the left column to the belt plus a separate player drop cell. Listen forwards
 * cell click and drag callbacks and the button actions. Unlisten releases the three buttons after
 * the base panel's own cleanup. Hint components and background sprites are attached to individual
 * cells by index, and each hint is injected through the Zenject container after it is configured.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using UnityEngine.UI;
using Containers;
using Survival.Views.HintStatus;
using Survival.Widgets.UI.Controll;
using Zenject;
using HintStatusManager = Survival.Views.HintStatus.HintStatusManager;

namespace Survival.Views.Panels {
    public class UIInventoryInfoPanelNEW : AbstractPanel {
        [SerializeField]
        private Text _playerName;

        [SerializeField]
        private Slider _health;

        [SerializeField]
        private Text _healthAmount;

        [SerializeField]
        private UISimpleButton _backpack;

        [SerializeField]
        private UISimpleButton _change;

        [SerializeField]
        private UISimpleButton _nameButton;

        [SerializeField]
        private Text _nameText;
 
        [SerializeField]
        private UIDragContainerDisplay _itemsRight;

        [SerializeField]
        private UIDragContainerDisplay _itemsLeft;

        [SerializeField]
        private UIDragContainerDisplay _belt;

        [SerializeField]
        private UITouchpad _rotateTouchpad;

        [SerializeField] 
        private UIDragItemCell _playerDrop;

        [Inject] 
        private DiContainer _di;
        

        public void SetEquipment(IStorage equipment) {
           _itemsRight.Initialize(equipment);
        }

        public void SetBelt(IStorage storage)
        {
            // Passes one less than the storage length, then adds _playerDrop to the left display
            // as an extra cell.
            _itemsLeft.Initialize(storage, storage.Length - 1);
            _itemsLeft.AddCell(_playerDrop);
        }
        

        public void Listen(Action<int, IStorage> onCell, Action<int, IStorage> onDrag, Action<int, IStorage> onBeltClick,Action<int, IStorage> onBeltDrag, Action onBackpack, Action onNameText, Action onNameButton, UIDragItem dragItem)
        {
            _itemsRight.Listen(onCell, onDrag, dragItem);
            _itemsLeft.Listen(onBeltClick, onBeltDrag, dragItem);
            _backpack.Listen(onBackpack);
            _nameButton.Listen(onNameText);
            _change.Listen(onNameButton);
            // Moving the backpack button's parent to the last sibling makes Unity draw it above
            // the other children of that parent.
            _backpack.transform.parent.transform.SetAsLastSibling();
        }
        

        public override void Unlisten() {
            base.Unlisten();
            _backpack.Unlisten();
            _nameButton.Unlisten();
            _change.Unlisten();
        }

        public void Set(string playerName, int health, int maxHealth) {
            _playerName.text = playerName;
        }

        public void Refresh() {
          _itemsRight.Refresh();
          _itemsLeft.Refresh();
        }

        public void SetHintOnRight(int index, string uid)
        {
            // Places the hint 70 units to the left of the right-column cell, pointing left.
            // Injection happens after Set, once the component is configured.
            var hintStatus = _itemsRight.Cells[index].gameObject.AddComponent<HintStatusComponent>();
            hintStatus.Set(uid, _itemsRight.Cells[index].transform, new Vector3(-70, 0, 0),HintStatusManager.HintDirection.Left);
            _di.Inject(hintStatus);
        }

        public void SetHintOnLeft(int index, string uid)
        {
            // Skips a cell that already carries a hint, so repeated calls add only one hint per
            // cell.
            if (_itemsLeft.Cells[index].GetComponent<HintStatusComponent>() != null)
            {
                return;
            }
            var hintStatus = _itemsLeft.Cells[index].gameObject.AddComponent<HintStatusComponent>();
            hintStatus.Set(uid, _itemsLeft.Cells[index].transform, new Vector3(70, 0, 0),HintStatusManager.HintDirection.Right);
            _di.Inject(hintStatus);
        }

        public void SetSpriteRightColumn(int index, string sprite)
        {
            // The index must fall within the right column's cells; the left-column variant below
            // follows the same rule for its own column.
            _itemsRight.Cells[index].SetBackground(sprite);
        }
        
        public void SetSpriteLeftColumn(int index, string sprite)
        {
            _itemsLeft.Cells[index].SetBackground(sprite);
        }

        public UITouchpad GetTouch() {
            return _rotateTouchpad;
        }

        
    }
}
