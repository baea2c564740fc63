/*
 * Panel that spawns health bar instances under its own transform, each starting inactive; IsActive
 * reports whether the panel itself is enabled.
 */
using Acme.Gui.Abstractions;
using UnityEngine;

namespace DamageSystem.HealthBar
{
    public class UIHealthBarView : AbstractPanel
    {
        [SerializeField]
        private UIHealthBarPanel _healthBarPrefab;

        public UIHealthBarPanel Create()
        {
            var panel = Instantiate(_healthBarPrefab, transform, false);
            panel.gameObject.SetActive(false);
            return panel;
        }

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
        }
    }
}
