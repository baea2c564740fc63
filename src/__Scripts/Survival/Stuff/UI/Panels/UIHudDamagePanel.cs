/*
 * Forwards damage amounts to two effect widgets after scaling them: the screen fade gets amount /
 * 6 and the directional zone effect gets amount / 8 along with the given vector, so 30 damage
 * becomes 5 and 3.75.
 */
using Acme.Gui.Abstractions;
using Other;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views.Panels
{
    public class UIHudDamagePanel : AbstractPanel
    {
        [SerializeField]
        private UIAlphaDecaying _damageScreen;
        [SerializeField]
        private UIZoneDamage _zoneDamage;
        
        public void OnDamage(int amount) {
            _damageScreen.Act(amount / 6f);
        }

        public void OnDamageZone(int amount, Vector3 damage) {
            _zoneDamage.Act(amount / 8f, damage);
        }
    }
}
