/*
 * Panel that spawns one button per offer under _placeForButtons. Listen stores a click callback,
 * and AddButton hands whichever callback is stored at that moment to the new button, together with
 * the offer's ShopUid. Listen must therefore come first. RemoveButton unlistens the button and
 * destroys its object.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOfferIconPanel : AbstractPanel
    {
        [SerializeField] 
        private Transform _placeForButtons;

        [SerializeField] 
        private TimeOfferButton _buttonPrefab;
        
        private Action<string> _action;

        public void Listen(Action<string> onClick)
        {
            _action = onClick;
        }

        public void Unlisten()
        {
            // Clears only the stored callback, so it affects only buttons added afterwards.
            _action = null;
        }

        public TimeOfferButton AddButton(TimeOffer offer)
        {
            var button = Instantiate(_buttonPrefab, _placeForButtons);
            button.Listen(_action, offer.ShopUid);
            button.SetIcon(offer.Icon);
            return button;
        }

        public void RemoveButton(TimeOfferButton button)
        {
            button.Unlisten();
            Destroy(button.gameObject);
        }
    }
}
