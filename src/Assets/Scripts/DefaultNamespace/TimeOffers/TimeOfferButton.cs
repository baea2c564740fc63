/*
 * A simple button that keeps the Uid it was wired with and shows an icon and a remaining time.
 */
using System;
using Acme.Utils;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOfferButton : UISimpleButton
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _time;

        public string Uid { get; private set; }

        public void Listen(Action<string> onClick, string uid)
        {
            // Uid is stored before the base wiring, so it already holds the same uid that a click
            // passes to onClick.
            Uid = uid;
            Listen<string>(onClick, uid);
        }

        public void SetIcon(string icon)
        {
            _icon.SetSprite(icon);
        }

        public void SetTime(long ticks)
        {
            // The value is turned into hours, minutes and seconds text by an extension method.
            _time.text = ticks.GetHMSFromSecons();
        }
    }
}
