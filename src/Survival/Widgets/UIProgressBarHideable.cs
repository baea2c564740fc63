/*
 * Sets the fill and hides the bar when the amount is zero or negative, so an empty bar is never
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIProgressBarHideable : MonoBehaviour
    {
        [SerializeField] private Image _fill;

        public void Set(float amount)
        {
            _fill.fillAmount = amount;
            gameObject.SetActive(amount > 0f);
        }
    }
}
