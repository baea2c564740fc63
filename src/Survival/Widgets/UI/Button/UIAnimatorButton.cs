/*
 * Simple button that scales itself in or out with a tween over ShowTime seconds and can show a
 * selection marker.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    public class UIAnimatorButton : UISimpleButton
    {
        private const float ShowTime = 0.2f;

        [SerializeField] private GameObject _select;

        public void Show(bool show, Action onComplete = null)
        {
            // Killing running tweens first keeps an earlier show or hide from finishing after this
            // one.
            transform.DOKill();
            if (show)
            {
                gameObject.SetActive(true);
                transform.localScale = Vector3.zero;
            }

            transform.DOScale(show ? 1f : 0f, ShowTime).OnComplete(() =>
            {
                if (!show)
                {
                    // The object is deactivated only after the shrink ends, then reset to full
                    // scale so a later activation does not start at zero size.
                    gameObject.SetActive(false);
                    transform.localScale = Vector3.one;
                }

                if (onComplete != null)
                    onComplete();
            });
        }

        public void ShowSelect(bool select)
        {
            _select.SetActive(select);
        }
    }
}
