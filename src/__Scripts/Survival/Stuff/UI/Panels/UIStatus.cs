/*
 * Status bar set from a value and its maximum; Show and Hide toggle its object, and Uid comes from
 * the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UIStatus : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private Image _fill;
        [SerializeField] private Text _value;

        public string Uid
        {
            get { return _uid; }
        }

        // The numbers show on the player's own screen only.
        public void SetValue(int value, int max, bool isPlayerScreen)
        {
            // For example, 30 of 120 fills 0.25; a maximum of zero or less gives an empty bar
            // instead of dividing.
            _fill.fillAmount = max > 0 ? (float)value / max : 0f;
            _value.text = isPlayerScreen ? value + "/" + max : string.Empty;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
