/*
 * Control button that reports press and release, with its index, to one callback, and shows an
 * item icon, a durability fill, an ammo count, and use, main and blink markers. A press passes the
 * pointer data; a release passes null in its place.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    public class UIControlButton : UIAnimatorButton
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _durability;
        [SerializeField] private Text _ammo;
        [SerializeField] private GameObject _use;
        [SerializeField] private GameObject _main;
        [SerializeField] private GameObject _blink;

        private Action<int, bool, PointerEventData> _onPress;
        private int _index;

        public void Listen(int index, Action<int, bool, PointerEventData> onPress)
        {
            // The index comes back as the first callback argument, so one handler can serve
            // several buttons.
            _index = index;
            _onPress = onPress;
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _onPress = null;
        }

        public void SetSprite(Sprite sprite, bool use)
        {
            _icon.sprite = sprite;
            // A null sprite disables the image instead of drawing an empty one.
            _icon.enabled = sprite != null;
            _use.SetActive(use);
        }

        public void SetDurability(float durability)
        {
            _durability.fillAmount = durability;
            // Durability is used as a fill fraction; zero or below hides the bar.
            _durability.gameObject.SetActive(durability > 0f);
        }

        public void SetAmmo(int amount)
        {
            // Zero or negative ammo shows no text.
            _ammo.text = amount > 0 ? amount.ToString() : string.Empty;
        }

        public void Blink(bool blink)
        {
            _blink.SetActive(blink);
        }

        public void SetButtonMain(bool main)
        {
            _main.SetActive(main);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // The base call updates the shared IsPressed flag before the callback runs.
            base.OnPointerDown(eventData);
            if (_onPress != null)
                _onPress(_index, true, eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (_onPress != null)
                _onPress(_index, false, null);
        }
    }
}
