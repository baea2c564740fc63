/*
 * Shows the dragged item's icon and label, moving the object to the last sibling so it draws above
 * the other children of its parent.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIDragItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _label;

        public void SetItem(string icon, string label)
        {
            _icon.SetSprite(icon);
            _label.text = label;
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
