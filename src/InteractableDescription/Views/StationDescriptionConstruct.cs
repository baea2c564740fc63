/*
 * Station popup for placing a construct, with the same fields and Init flow as the plain station
 * popup. Its second button fires the backpack Transitions Back signal instead of hiding the popup.
 * Close runs Hide, which calls the base hide and then the optional callback given to Init.
 */
using InteractableDescription.Enums;
using Other.UISupport;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using System;
using static Survival.Windows.BackpackManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractableDescription.Views
{
    public class StationDescriptionConstruct :  BaseDescription
    {
        [Inject] private Transitions       _backpackTransitions;

        [Inject] private SelectionManager _selectionManager;

        [SerializeField] private Text   _title;
        [SerializeField] private Text   _text;
        [SerializeField] private Text   _level;
        [SerializeField] private Text   _recipes;
        [SerializeField] private Image  _icon;
        
        [SerializeField] private UISimpleButton _buttonClose;
        [SerializeField] private UISimpleButton _buttonInstall;

        private Action _onHide;
        
        public override DescriptionType Type => DescriptionType.Food;

        private void Start()
        {
            _buttonClose.Listen(Hide);
            _buttonInstall.Listen(Use);
        }

        /// <summary>
        /// Install only fires the Back transition. The popup stays open unless something listening
        /// to that signal closes it.
        /// </summary>
        private void Use()
        {
            _backpackTransitions.Back.Fire();
        }

        public void Init(string title, string text, string icon, string level, string reicpes, RectTransform target,
                         Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.text = text;
            _level.text = level;
            _recipes.text = reicpes;
            UISupport.SetSprite(_icon, icon);
            // A null onHide is allowed, and Hide skips the call in that case.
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
