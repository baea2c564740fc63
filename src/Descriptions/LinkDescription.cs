/*
 * A simple panel with a title and auto-sized body text. Init stores the target's world position,
 * the movable flag and the close callback, then activates the panel. Hide runs the base hide and
 * then the callback.
 */
using System;
using InteractableDescription.Enums;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using InteractableDescription.Test;

namespace InteractableDescription.Views
{
    public class LinkDescription : BaseDescription
    {        
        [SerializeField]
        private Text _title;
        
        [SerializeField]
        private AutosizeTextRect _text;

        [SerializeField]
        private Image _icon;

        /// <summary>
        /// Starts as an empty action, but Init replaces it with its argument, which may be null;
        /// Hide checks for that.
        /// </summary>
        private Action _onHide = () => {};
        private Coroutine _routine;
        private bool _movable;
      
        
        public override DescriptionType Type 
        {
            get { return DescriptionType.Link; }
        }

        public void Init(
            string title, 
            string text,
            Transform target, 
            Action onHide = null,
            bool moveable = false)
        {        
            _title.text = title;
            _text.Text = text;

            _onHide = onHide;
            // target is a Transform here, not a RectTransform, and only its position is kept.
            _target = target.position;
            _moveable = moveable;

            Active();
        }

        public override void Hide()
        {
        	base.Hide ();
        	
            if (_onHide != null)
            {
            	_onHide();  
            }
        }
    }    
}
