/*
 * View for the temple location: Listen and Unlisten pass straight to a serialized simple button,
 * and Uid reports "Temple" to lookups such as the world raycast.
 */
using Survival.Widgets.UI.Button;
using UnityEngine;


namespace Survival.Map
{
    public class TempleLocationView : LocationView, ILocationView
    {
        [SerializeField] private UISimpleButton _button;

        public override string Uid => "Temple";

        public override void Listen(System.Action onButton)
        {
            _button.Listen(onButton);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }
    }
}
