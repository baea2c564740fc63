/*
 * When OnScroll is called, closes the injected hint status popup; if no manager was injected,
 * scrolling does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Views.HintStatus;

namespace DefaultNamespace.ModernShop
{
    [RequireComponent(typeof(ScrollRect))]
    public class ModernShopScrollRect : MonoBehaviour
    {
        [Inject] private HintStatusManager _hintStatus;

        public void OnScroll(Vector2 len)
        {
            if (_hintStatus != null)
            {
                _hintStatus.Close();
            }
        }
    }
}
