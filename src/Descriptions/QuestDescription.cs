/*
 * A quest text panel with a title and a layout-sized body, parented under the HUD quest panel.
 * Init stores the target position, the movable flag and the close callback, then activates the
 * panel. Hide runs the base hide and then the callback. Steps is a public array that this class
 * only declares.
 */
using System;
using InteractableDescription.Enums;
using InteractableDescription.Views.Helpers;
using Other.UISupport;
using Survival.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Localization.Controllers;
using Acme.Signals;
using InteractableDescription.Signals;
using InteractableDescription.Test;

namespace InteractableDescription.Views
{
    public class QuestDescription : BaseDescription
    {        
        [SerializeField]
        private Text _title;
        
        [SerializeField]
        private AutosizeLayoutTextRect _text;

        public QuestStep[] Steps;
        
        private Action _onHide = () => {};
        private Coroutine _routine;
        private bool _movable;
        
        public override DescriptionType Type 
        {
            get { return DescriptionType.Quest; }
        }

        /// <summary>
        /// Needs a UIHudQuestPanel in the scene, since a null result makes reading transform throw.
        /// The false argument keeps local position, rotation and scale rather than world ones.
        /// </summary>
        protected override void SetTransform()
        {
            transform.SetParent (FindObjectOfType<UIHudQuestPanel>().transform, false);
        }
        
        public void Init(
            string title, 
            string text,
            RectTransform target, 
            Action onHide = null,
            bool moveable = false)
        {        
            _title.text = title;
            _text.Text = text;

            _onHide = onHide;
            // position is a Vector3 value, so later moves of the target are not followed.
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
