/*
 * HUD panel manager that keeps a list of offer buttons matched to offers by ShopUid. CreateButtons
 * rebuilds the whole list, AddButton appends one button, RemoveButton deletes by uid, and Refresh
 * updates timers. Both creation paths write the graphic's icon into the offer before the panel
 * reads offer.Icon. _buttons stays null until CreateButtons or AddButton runs, and RemoveButton
 * and Refresh rely on it existing.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Survival;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOfferIconPanelManager : IHud, IPanel
    {
        private readonly TimeOfferIconPanel _panel;
        private readonly TimeOffersGraphics _graphics;
        private Action _onClick;
        private List<TimeOfferButton> _buttons;

        public TimeOfferIconPanelManager(TimeOfferIconPanel panel, TimeOffersGraphics graphics)
        {
            _panel = panel;
            _graphics = graphics;
        }
        
        public string Uid => "TimeOfferIconPanel";

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            // Moves the panel to the end of its parent's children, so it draws above its siblings.
            _panel.transform.SetAsLastSibling();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        public void CreateButtons(List<TimeOffer> activeOffers, Action<string> onClick)
        {
            // Removes previous buttons first, so a rebuild never duplicates them, and creates the
            // list on first use.
            DestroyButtons();
            
            _panel.Listen(onClick);

            for (var i = 0; i < activeOffers.Count; i++)
            {
                // The icon is set before AddButton because the panel passes offer.Icon to the new
                // button.
                activeOffers[i].Icon = _graphics.Get(activeOffers[i].ShopUid).Icon;
                var button = _panel.AddButton(activeOffers[i]);
                _buttons.Add(button);
            }
            
            // Sets timers right away and hides buttons of offers already expired.
            Refresh(activeOffers);
        }

        public void AddButton(TimeOffer offer, Action<string> onClick)
        {
            _panel.Listen(onClick);
            // Lazily creates the list when AddButton is the first call.
            _buttons = _buttons ?? new List<TimeOfferButton>();
            offer.Icon = _graphics.Get(offer.ShopUid).Icon;
            var button = _panel.AddButton(offer);
            _buttons.Add(button);
        }

        public void RemoveButton(TimeOffer offer)
        {
            // Buttons are matched by their Uid against the offer's ShopUid. A miss logs an error
            // and leaves everything unchanged.
            var index = _buttons.FindIndex(x => x.Uid == offer.ShopUid);

            if (index == -1)
            {
                Debug.LogError("чей то нету кнопки для удаления " + offer.ShopUid);
                return;
            }
            _panel.RemoveButton(_buttons[index]);
            _buttons.RemoveAt(index);
        }

        private void DestroyButtons()
        {
            // On the first call there is nothing to destroy, so only the list is created.
            if (_buttons == null)
            {
                _buttons = new List<TimeOfferButton>();
                return;
            }

            for (int i = 0; i < _buttons.Count; i++)
            {
                _panel.RemoveButton(_buttons[i]);
            }
            _buttons.Clear();
        }

        public void Refresh(List<TimeOffer> activeOffers)
        {
            for (int i = 0; i < activeOffers.Count; i++)
            {
                // Offers with no matching button are skipped.
                var button = _buttons.Find(x => x.Uid == activeOffers[i].ShopUid);

                if (button == null)
                {
                    continue;
                }
                
                var time = activeOffers[i].GetRemainingTime();
                
                if (time > 0)
                {
                    button.SetTime(time);
                }
                else
                {
                    // Expired buttons are only deactivated; they stay in _buttons until
                    // RemoveButton is called for their offer.
                    button.gameObject.SetActive(false);
                }
            }
        }
    }
}
