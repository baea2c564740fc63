/*
 * Unity widget for one effect. Initialize sets the icon and slider and fires the On animator
 * trigger. Change chooses ChangeUp or ChangeDown by comparing the new fill's magnitude with the
 * slider's current value, then overwrites it. Off only fires the Off trigger.
 */
using DG.Tweening;
using Survival.Scales.Statuses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Scales.UI
{
    public class UiEffect : MonoBehaviour
    {
        [SerializeField] private string _uid;
        public string Uid
        {
            get { return _uid; }
            private set { _uid = value; }
        }
        [SerializeField] private Image _icon;
        [SerializeField] private Slider _slider;
        [SerializeField] private Animator _animator;

        private void SetFill(float fill)
        {
            _slider.value = fill;
        }

        public void Initialize(string uid, Sprite icon, float fill)
        {
            Uid = uid;
            _icon.sprite = icon;
            _icon.enabled = true;
            SetFill(fill);
            _animator.SetTrigger("On");
        }

        public void Change(string uid, Sprite icon, float fill)
        {
            Uid = uid;
            _icon.sprite = icon;
            // Compared before SetFill so the old value is still on the slider. For example, 0.3 to
            // 0.7 fires ChangeUp, and equal magnitudes fire ChangeDown.
            var changeUp = Mathf.Abs(fill) > Mathf.Abs(_slider.value);
            var trigger = changeUp ? "ChangeUp" : "ChangeDown";
            _animator.SetTrigger(trigger);
            SetFill(fill);
        }

        public void Off()
        {
            _animator.SetTrigger("Off");
        }
    }
}
