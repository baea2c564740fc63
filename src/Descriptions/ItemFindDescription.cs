/*
 * Shows a panel for an item to be found: texts, sprites and an optional Make button, with Close
 * and Ok both hiding it. Unlike the other panels, Init reparents the panel after activating it.
 * SetTransform looks up HUD and map views in the scene, attaches the panel under the HUD
 * controller or the HUD interface, and moves it to the last sibling so it draws above the others.
 * Hide runs the base hide and then the optional callback.
 */
using System;
using InteractableDescription.Enums;
using InteractableDescription.Views.Base;
using InteractableDescription.Views.Helpers;
using Survival.Scales.DataBase;
using Survival.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using Acme.Gui;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Acme.Signals;
using Survival.Controllers;
using Survival.Preferences.Signals;
using Survival.Windows.Panels;
using Acme.Helpers;
using UnityEngine.UI;
using Other.UISupport;

namespace InteractableDescription.Views
{
    public class ItemFindDescription : BaseDescription
    {        
        [SerializeField]
        private Text _title;
        
        [SerializeField]
        private Text _text;

        [SerializeField]
        private Image _icon;
        
        [SerializeField]
        private Image _background;
        
        [SerializeField] 
        private UISimpleButton _buttonClose;	
        
        [SerializeField]
        private UISimpleButton _buttonOk;

        [SerializeField]
        private UISimpleButton _buttonMake;
       
        private Action _onHide;
        private Action _onMake;
        
        public override DescriptionType Type 
        {
            get { return DescriptionType.ItemFind; }
        }

        void Start ()
        {
            _buttonClose.Listen(Hide);
            _buttonOk.Listen(Hide);
            _buttonMake.Listen(Make);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||. With both a UIHudController and a HudPanelView, or
        /// with a map view, the panel goes under the controller if one exists; with only a map view
        /// it keeps its current parent. Otherwise it goes under a UIHudInterface if one is found.
        /// In every case it then becomes the last sibling.
        /// </summary>
        protected override void SetTransform()
        {
            // Each of these FindObjectOfType calls scans the scene, so every Init pays for four
            // searches.
            var ui = FindObjectOfType<UIHudInterface>();
            var c  = FindObjectOfType<UIHudController>();
            var h  = FindObjectOfType<HudPanelView>();
            var m  = FindObjectOfType<Survival.GlobalMap.MapView.MapComplex.MapComplexView>();

            if (c && h || m)
            {
                if (c)
                {
                    transform.SetParent(c.transform);
                }
            }
            else if (ui)
            {
                transform.SetParent(ui.transform);
            }
                
            transform.SetAsLastSibling();
        }

        public void Init(string title, string text, string icon, string background, RectTransform target, Action onMake = null, Action onHide = null, bool moveable = false)
        {        
            _title.text = title;
            _text.text = text;
            
            UISupport.SetSprite(_icon, icon);
            UISupport.SetSprite(_background, background);

            _onHide = onHide;
            _target = target.position;
            _moveable = moveable;
            
            // When onMake is null, the previous _onMake stays stored, but the Make button is
            // hidden so it cannot be clicked.
            if (onMake != null) 
            {
                _buttonMake.Activate();
                _onMake = onMake;
            }
            else
            {
                _buttonMake.Deactivate();
            }

           Active();
            
            SetTransform();
        }

        public override void Hide()
        {
            base.Hide();
            
            if (_onHide != null)
            {
                _onHide.Invoke();  
            }
        }

        private void Make()
        {
            if (_onMake != null)
            {
                _onMake();
            }
        }
    }    
}
