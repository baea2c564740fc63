/*
 * Slides windows up from below the screen when shown and puts them straight back in place when
 * hidden, using DOTween.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using UnityEngine;

namespace Survival.Views.UIView
{
    public abstract class SlidingWindowPrefab : AbstractWindowPrefab
    {
        private const float SlideTime = 0.25f;

        /// <summary>
        /// The resting local position, captured on the first Show and reused after that.
        /// </summary>
        private Vector3? _rest;

        public override void Show(Action listen = null)
        {
            if (_rest == null)
                _rest = transform.localPosition;
            // Any running tween is killed first, so repeated Show calls restart the slide instead
            // of stacking moves.
            transform.DOKill();
            // The window starts one screen height below its rest: with a height of 1080, a rest y
            // of 0 starts at -1080, then moves back over 0.25 seconds.
            transform.localPosition = _rest.Value + Vector3.down * Screen.height;
            transform.DOLocalMove(_rest.Value, SlideTime);
            base.Show(listen);
        }

        public override void Hide(Action onComplete = null)
        {
            transform.DOKill();
            // Snapping back to the rest position means an interrupted slide does not leave the
            // window offset; before any Show, there is nothing to restore.
            if (_rest != null)
                transform.localPosition = _rest.Value;
            base.Hide(onComplete);
        }

        /// <summary>
        /// This is empty, so subclasses clear their own button listeners.
        /// </summary>
        public override void Unlisten()
        {
        }
    }
}
