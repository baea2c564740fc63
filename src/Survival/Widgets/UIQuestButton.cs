/*
 * A quest button that remembers which quest uid it shows. Hide resets the uid to null, and
 * Highlight and Shade switch the highlight object on or off with full or half alpha.
 */
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIQuestButton : UISimpleButton
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _highlight;
        [SerializeField] private CanvasGroup _alpha;

        public string Uid { get; private set; }

        public void Show(string uid, Sprite icon)
        {
            Uid = uid;
            // Takes a sprite directly, unlike the string-keyed icons in the other widgets.
            _icon.sprite = icon;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            Uid = null;
            gameObject.SetActive(false);
        }

        public void Highlight()
        {
            _highlight.SetActive(true);
            _alpha.alpha = 1f;
        }

        public void Shade()
        {
            _highlight.SetActive(false);
            _alpha.alpha = 0.5f;
        }
    }
}
