using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    public static class UIAlphaDecayingExtensions
    {
        // Shows the widget at the alpha, then lets it fade away.
        public static void Act(this UIAlphaDecaying widget, float alpha)
        {
            var group = widget.GetComponent<CanvasGroup>();
            widget.gameObject.SetActive(true);
            group.DOKill();
            group.alpha = Mathf.Clamp01(alpha);
            group.DOFade(0f, 1f).OnComplete(() => widget.gameObject.SetActive(false));
        }
    }
}
