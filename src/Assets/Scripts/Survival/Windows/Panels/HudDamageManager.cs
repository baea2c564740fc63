/*
 * Forwards damage signals to the damage panel: plain amounts go to OnDamage, and amounts with a
 * world position go to OnDamageZone. Listen and Unlisten add and remove both subscriptions
 * together, guarded by _listen so neither runs twice.
 */
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class HudDamageManager : IHud, IPanel
    {
        private readonly UIHudDamagePanel _view;
        private readonly Survival.Signals.Damage _onDamage;
        private readonly Survival.Signals.DamageWithPosition _onZoneDamage;
        private bool _listen;

        public HudDamageManager(UIHudDamagePanel view, Survival.Signals.Damage onDamage, Survival.Signals.DamageWithPosition onZoneDamage)
        {
            _view = view;
            _onDamage = onDamage;
            _onZoneDamage = onZoneDamage;
        }

        public string Uid => "Damage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }
        public void Listen()
        {
            if (_listen)
                return;

            _onDamage.Listen(OnDamage);
            _onZoneDamage.Listen(OnDamageZone);

            _listen = true;
        }

        public void Unlisten()
        {
            if (!_listen)
                return;

            _onDamage.Unlisten(OnDamage);
            _onZoneDamage.Unlisten(OnDamageZone);

            _listen = false;
        }

        /// <summary>
        /// The damage name string is ignored, and only the amount reaches the view.
        /// </summary>
        private void OnDamage(string damage, int amount)
        {
            _view.OnDamage(amount);
        }

        private void OnDamageZone(string damage, int amount, Vector3 position)
        {
            _view.OnDamageZone(amount, position);
        }
    }
}
