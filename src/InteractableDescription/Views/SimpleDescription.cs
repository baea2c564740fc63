/*
 * Simple popup with a title and a text, anchored at a target's world position. Init fills it,
 * stores the hide callback and the movability flag, then activates it.
 */
using InteractableDescription.Enums;
using Other.UISupport;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractableDescription.Views
{
    public class SimpleDescription :  BaseDescription
    {
        [SerializeField] private Text           _title;
        [SerializeField] private AutosizeLayoutTextRect  _text;

        private Action _onHide = () => { };

        private Coroutine _routine;
        private bool      _movable;

        public override DescriptionType Type => DescriptionType.Simple;

        public void Init(string title, string text, RectTransform target, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.Text = text;
            // A null argument here replaces the default empty action, which is why Hide checks for
            // null before calling it.
            _onHide = onHide;
            _target = target.position;
            _moveable = moveable;
            Active();
        }

        public override void Hide()
        {
            base.Hide();
            if(_onHide != null)
                _onHide();
        }
    }
}
