/*
 * Backpack window that attaches panels into its main, secondary and top areas and wires one close
 * action to both its close button and the base close handling.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;
using Survival.Controllers;
using Zenject;

namespace Survival.Views
{
    public class UIBackpackView : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private Transform _main;
        [SerializeField]
        private Transform _secondary;
        [SerializeField]
        private Transform _top;
        
        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }

        public void AttachMain(IPanel panel)
        {
            panel.Attach(_main);
        }

        public void AttachSecondary(IPanel panel)
        {
            panel.Attach(_secondary);
        }

        public void AttachTop(HealthManager topPanel)
        {
            topPanel.Attach(_top);
            // The top area's background image is shown only while a health panel is attached;
            // DettachTop hides it again.
            _top.GetComponent<Image>().enabled = true;
        }

        public void DettachTop(HealthManager topPanel)
        {
            topPanel.Detach();
            _top.GetComponent<Image>().enabled = false;
        }
    }
}
