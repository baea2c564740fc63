/*
 * Simple button with a selection marker that callers switch on and off.
 */
using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    public class UISelectorButton : UISimpleButton
    {
        [SerializeField] private GameObject _select;

        public void ShowSelect(bool select)
        {
            _select.SetActive(select);
        }
    }
}
