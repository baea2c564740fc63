/*
 * Window view for a story page: Listen wires next to one callback and both close and continue to
 * the close callback, Unlisten detaches all three, and Refresh fills the texts and icon.
 */
using System;
using Acme.Gui.Abstractions;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Stories01.Views
{
    public class StorieWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _next;
        [SerializeField] private UISimpleButton _continue;


        public void Listen(Action onNext, Action onClose)
        {
            _next.Listen(onNext);
            _close.Listen(onClose);
            _continue.Listen(onClose);
        }

        public override void Unlisten()
        {
            _next.Unlisten();
            _close.Unlisten();
            _continue.Unlisten();
        }

        /// <summary>
        /// On the last page the next button is hidden and continue shown instead, so both visible
        /// exits then end in the close callback.
        /// </summary>
        public void Refresh(string header, string text, string icon, bool isLast)
        {
            _header.text = header;
            _text.text = text;
            UISupport.SetSprite(_icon, icon);
            _next.gameObject.SetActive(!isLast);
            _continue.gameObject.SetActive(isLast);
        }
    }
}
