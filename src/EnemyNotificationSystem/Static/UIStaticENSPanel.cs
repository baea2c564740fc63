/*
 * Shows a warning object while the enemy count is above zero.
 */
using Acme.Gui.Abstractions;
using UnityEngine;

namespace EnemyNotificationSystem.Static
{
    public class UIStaticENSPanel : AbstractPanel
    {
        [SerializeField] private GameObject _warning;

        public void Set(int enemies)
        {
            _warning.SetActive(enemies > 0);
        }
    }
}
