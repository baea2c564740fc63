/*
 * Makes its object start fully transparent and inactive: on Awake it zeroes the alpha of the
 * required CanvasGroup and deactivates the object.
 */
using UnityEngine;
using DG.Tweening;
using Acme.Helpers;

namespace Survival.Widgets
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIAlphaDecaying : MonoBehaviour
    {
        #region Fields

        private CanvasGroup _widget;
        private Sequence _sequence;

        #endregion

        #region Methods
        

        private void Awake()
        {
            _widget = GetComponent<CanvasGroup>();
            _widget.alpha = 0;
            GameObjectHelpers.Deactivate(gameObject);
        }
        
        #endregion
    }
}
