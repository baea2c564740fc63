/*
 * Button variant that shows a price in two looks. Open applies the active sprite and text color
 * and wraps the price in a white rich-text tag. Close applies the inactive sprite and color with a
 * red tag. Active and Deactive only toggle the GameObject, whichever look is applied.
 */
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    public class UIDublonButton : UISimpleButton
    {
        [SerializeField] private Sprite _active;
        [SerializeField] private Color _activeColor;


        [SerializeField] private Sprite _deactive;
        [SerializeField] private Color _deactiveColor;

        [SerializeField] private Image _background;
        [SerializeField] private Text _text;
        [SerializeField] private Text _price;

        private Action _callback;

        public void Active()
        {
            gameObject.Activate();
        }

        public void Deactive()
        {
            gameObject.Deactivate();
        }

        public void Open(int price)
        {
            _text.color = _activeColor;
            // For price 15 the Text receives "<color=white>15</color>".
            _price.text = $"<color=white>{price}</color>";
            _background.sprite = _active;
        }

        public void Close(int price)
        {
            _text.color = _deactiveColor;
            _price.text = $"<color=red>{price}</color>";
            _background.sprite = _deactive;
        }
    }
}
