/*
 * Marker for one location. Set places it 10 units above the location and records its Uid. Listen
 * wraps the callback so a button press reports that Uid, and Show drives the animator's
 * "IsEnabled" bool.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    public class MarkerView : MonoBehaviour
    {
        [SerializeField] private UIWorldButton _button;
        [SerializeField] private Image _icon;
        [SerializeField] private Animator _animator;

        public string Uid { get; private set; }

        public void Listen(Action<string> onButton)
        {
            // Uid is read when the button is pressed, so a later Set changes which uid is
            // reported.
            _button.Listen(() => { onButton(Uid); });
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public void SetIcon(Sprite sprite)
        {
            _icon.sprite = sprite;
        }

        public void Show(bool state)
        {
            _animator.SetBool("IsEnabled", state);
        }

        public void Set(ILocation location)
        {
            transform.position = location.GetPosition() + Vector3.up * 10f;
            Uid = location.Uid;
        }
    }
}
