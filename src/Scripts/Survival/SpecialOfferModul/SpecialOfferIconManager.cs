/*
 * HUD controller for the special offer icon. Listen connects the panel's buttons to private
 * relays, so the stored handlers _onClick and _onNewYear can be swapped later without listening
 * again. ListenButton shows the main button only when onClick is non-null, hides the new-year
 * button, and replaces the new-year handler with onNewYear, which defaults to null.
 * ListenOnlyNewYear hides the main button, shows the new-year button only when a handler is given,
 * and leaves _onClick unchanged.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferIconManager : IHud, IPanel
    {
        private readonly SpecialOfferIconPanel _panel;
        private readonly Pause _pause;

        private Action _onClick;
        private Action _onNewYear;

        public SpecialOfferIconManager
        (
            SpecialOfferIconPanel panel
        )
        {
            _panel = panel;
        }
        
        public string Uid => "SpecialOfferIcon";
        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            _panel.Listen(OnClick, OnNewYear);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        public void ListenButton(Action onClick, Action onNewYear = null)
        {
            if (_panel == null)
            {
                return;
            }
            
            _panel.Show(onClick != null, false);
            _onClick = onClick;
            _onNewYear = onNewYear;
        }

        private void OnClick()
        {
            // With no stored handler, the click does nothing.
            if (_onClick != null)
            {
                _onClick.Invoke();
            }
        }
        
        private void OnNewYear()
        {
            if (_onNewYear != null)
            {
                _onNewYear.Invoke();
            }
        }

        public void ListenOnlyNewYear(Action openNewYear)
        {
            if (_panel == null)
            {
                return;
            }
            
            _onNewYear = openNewYear;
            _panel.Show(false, openNewYear != null);
        }
    }
}
