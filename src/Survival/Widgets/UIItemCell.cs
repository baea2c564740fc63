/*
 * One container cell view. Listen stores the cell's index and click callback, and a click reports
 * that index back. Set and Clear show or blank the contents, and Select and Deselect toggle a
 * marker that subclasses can read through IsSelected.
 */
using System;
using Containers.Models;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIItemCell : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;
        [SerializeField] private GameObject _select;

        private Action<int> _onClick;
        private int _index;

        protected bool IsSelected { get; private set; }

        public void Listen(int index, Action<int> onClick)
        {
            _index = index;
            _onClick = onClick;
        }

        public void Unlisten()
        {
            // Keeps the index; clicks are ignored until Listen runs again.
            _onClick = null;
        }

        public void Set(Cell cell)
        {
            _icon.enabled = true;
            _icon.SetSprite(cell.Thing.Icon);
            // A single item shows no count, while a stack of 12 shows "12".
            _count.text = cell.Quantity > 1 ? cell.Quantity.ToString() : string.Empty;
        }

        public void Clear()
        {
            _icon.enabled = false;
            _count.text = string.Empty;
        }

        /// <summary>
        /// Virtual, so subclasses can extend the selection look; an override that skips the base
        /// call leaves IsSelected unchanged.
        /// </summary>
        public virtual void Select()
        {
            IsSelected = true;
            _select.SetActive(true);
        }

        public virtual void Deselect()
        {
            IsSelected = false;
            _select.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_onClick != null)
                _onClick(_index);
        }
    }
}
