/*
 * View for the raft location whose Listen wires the world button and also caches the button's
 * child TextLocalization. SetButtonName then sets that text from the "Interface" section, so it
 * must follow Listen.
 */
using Acme.Localization.Components;
using Survival.Widgets.UI.Button;
using UnityEngine;


namespace Survival.Map
{
    public class RaftLocationView : LocationView, ILocationView
    {
        [SerializeField] private UIWorldButton _button;
        private TextLocalization _text;

        public override string Uid => "Raft";

        public override void Listen(System.Action onButton)
        {
            _button.Listen(onButton);
            _text = _button.GetComponentInChildren<TextLocalization>();
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }

        public void SetButtonName(string buttonUid)
        {
            _text.Set("Interface", buttonUid);
        }
    }
}
