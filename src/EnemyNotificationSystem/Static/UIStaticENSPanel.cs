using Acme.Gui.Abstractions;
using UnityEngine;

namespace EnemyNotificationSystem.Static
{
    // The HUD's enemy warning: shown while enemies are in the game.
    public class UIStaticENSPanel : AbstractPanel
    {
        [SerializeField] private GameObject _warning;

        public void Set(int enemies)
        {
            _warning.SetActive(enemies > 0);
        }
    }
}
