/*
 * Plays one scale pulse on _sprite, up to 1.2 (Pulse) or down to 0.9 (UnPulse) and back to 1, each
 * half taking half the duration, with a total of at least 0.25 seconds. _playing blocks a new
 * pulse until the current one completes or Kill is called.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    public class PulsingIcon : MonoBehaviour
    {
        #region Fields

        [SerializeField] private Transform _sprite;

        private float _duration;
        private bool _playing;
        private Sequence _tween;

        #endregion

        #region Public Methods

        /// <summary>
        /// For example, Pulse(0.1) runs 0.125 s up and 0.125 s back; calls made during a pulse are
        /// ignored.
        /// </summary>
        public void Pulse(float value)
        {
            if (_playing)
                return;

            _playing = true;
            _duration = Mathf.Max(0.25f, value);

            _tween = DOTween.Sequence();

            _tween.Append(_sprite.DOScale(1.2f, _duration / 2).SetEase(Ease.InExpo));
            _tween.Append(_sprite.DOScale(1f, _duration / 2).SetEase(Ease.OutExpo).OnComplete(Reset));
        }

        public void UnPulse(float value)
        {
            if (_playing)
                return;

            _playing = true;
            _duration = Mathf.Max(0.25f, value);

            _tween = DOTween.Sequence();

            _tween.Append(_sprite.DOScale(0.9f, _duration / 2).SetEase(Ease.InExpo));
            _tween.Append(_sprite.DOScale(1f, _duration / 2).SetEase(Ease.OutExpo).OnComplete(Reset));
        }
        
        /// <summary>
        /// Stops the sequence mid-scale, leaving the sprite at its current size, and allows the
        /// next pulse.
        /// </summary>
        public void Kill()
        {
            _tween.Kill();
            Reset();
        }

        public void Reset()
        {
            _playing = false;
        }

        #endregion
    }
}
