/*
 * A selectable recipe entry: Set fills the name and icon, and Listen binds the slot's index and
 * callback so a click reports that index. Select and Deselect toggle the selection marker without
 * keeping any state.
 */
using System;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIRecipeSlot : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Text _name;
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _select;

        private Action<int> _onClick;
        private int _index;

        public void Set(string name, string icon)
        {
            _name.text = name;
            _icon.SetSprite(icon);
        }

        public void Listen(int index, Action<int> onClick)
        {
            _index = index;
            _onClick = onClick;
        }

        public void Unlisten()
        {
            // Only the callback is dropped; the index is kept until the next Listen.
            _onClick = null;
        }

        public void Select()
        {
            _select.SetActive(true);
        }

        public void Deselect()
        {
            _select.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_onClick != null)
                _onClick(_index);
        }
    }
}
