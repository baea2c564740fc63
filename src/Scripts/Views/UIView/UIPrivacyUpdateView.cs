/*
 * Privacy update window with accept and more-info buttons; Listen forwards each to its callback
 * and Unlisten releases both.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIPrivacyUpdateView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _accept;
        [SerializeField] private UISimpleButton _more;

        public override void Unlisten()
        {
            _accept.Unlisten();
            _more.Unlisten();
        }

        public void Listen(Action onAccept, Action onMore)
        {
            _accept.Listen(onAccept);
            _more.Listen(onMore);
        }
    }
}
