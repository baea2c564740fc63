/*
 * The cross-promo window prefab. It exposes its serialized URL, wires the close and open buttons
 * to the given callbacks, and removes both on Unlisten.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    public class CrossPromoWindowView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _open;
        [SerializeField] private string _url;

        public string Url => _url;

        public void Listen(Action onClose, Action onOpen)
        {
            _close.Listen(onClose);
            _open.Listen(onOpen);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _open.Unlisten();
        }
    }
}
