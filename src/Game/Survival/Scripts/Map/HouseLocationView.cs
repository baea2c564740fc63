/*
 * Scene view for the house marker. It wires its one button to the callback given to Listen and
 * reports "House" as its uid.
 */
using System;
using Survival.Map.Locations;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class HouseLocationView : LocationView, ILocationView
    {
        [SerializeField]
        private UISimpleButton _button;

        public override string Uid => "House";

        public override void Listen(Action onButton)
        {
            _button.Listen(onButton);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }
    }
}
