/*
 * Extension helpers. Sprite lookup goes through UIAtlases, so an empty name clears an image's
 * sprite. A DOTween fade is provided for canvas groups.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    public static class UISupport
    {
        public static Sprite GetSprite(string name)
        {
            return UIAtlases.GetSprite(name);
        }

        public static void SetSprite(this Image image, string name)
        {
            image.sprite = GetSprite(name);
        }

        public static Tweener DoAlpha(this CanvasGroup group, float alpha, float duration)
        {
            return group.DOFade(alpha, duration);
        }
    }
}
