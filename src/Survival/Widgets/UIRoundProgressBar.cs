/*
 * Drains a radial fill from full to empty over the given seconds, ticking down in Update; a delay
 * of zero or less leaves the fill empty and idle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIRoundProgressBar : MonoBehaviour
    {
        [SerializeField] private Image _fill;

        private float _duration;
        private float _left;

        public void StartProgress(float delay)
        {
            _duration = delay;
            _left = delay;
            _fill.fillAmount = delay > 0f ? 1f : 0f;
        }

        private void Update()
        {
            if (_left <= 0f)
                return;
            _left -= Time.deltaTime;
            // _left is positive here only after StartProgress with a positive delay, so _duration
            // is never zero at this point.
            _fill.fillAmount = Mathf.Clamp01(_left / _duration);
        }
    }
}
