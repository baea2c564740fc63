/*
 * Turns one highlight object on or off; the component's own object stays active either way.
 */
using UnityEngine;

namespace Survival.Widgets
{
    public class UIElementHighlight : MonoBehaviour
    {
        [SerializeField] private GameObject _highlight;

        public void SetHighlight()
        {
            _highlight.SetActive(true);
        }

        public void SetDefault()
        {
            _highlight.SetActive(false);
        }
    }
}
