/*
 * Fills a food panel with a title, text, icon and effect rows, then shows it through the base
 * Active. Start wires the buttons once. Use and Remove ask the injected SelectionManager to
 * consume or remove the selection, then close the panel. Every close goes through Hide, which runs
 * the base hide and then the optional callback passed to Init.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using InteractableDescription.Enums;
using InteractableDescription.Views.Helpers;
using UnityEngine;
using Survival.Controllers;
using Survival.Scales.DataBase;
using Survival.Widgets.UI.Button;
using Zenject;
using UnityEngine.UI;
using Other.UISupport;

namespace InteractableDescription.Views
{
	public class FoodDescription : BaseDescription
	{
		[Inject]
		private SelectionManager _selectionManager;
	
		[Inject]
		private LocalizationManager _localization;

		[SerializeField]
		private Text _title;

		[SerializeField]
		private Text _text;

		[SerializeField]
		private Image _icon;
		
		[SerializeField] 
		private UISimpleButton _buttonClose;	
		
		[SerializeField]
		private UISimpleButton _buttonOk;

		[SerializeField]
		private UISimpleButton _buttonUse;

		[SerializeField]
		private UISimpleButton _buttonRemove;

		[SerializeField]
		private EffectInfoView[] _effectViews;

		private Action _onHide;
		
		public override DescriptionType Type 
		{
			get { return DescriptionType.Food; }
		}
    
		void Start ()
		{
			_buttonClose.Listen(Hide);
			_buttonOk.Listen(Hide);
			_buttonUse.Listen(Use);
			_buttonRemove.Listen(Remove);
		}

		private void Use ()
		{
			_selectionManager.OnConsume();
			Hide();
		}
		
		private void Remove ()
		{
			_selectionManager.OnRemove();
			Hide();
		}
    
		/// <summary>
		/// isForUse picks the button set: true shows Use and Remove, false shows only Ok. target
		/// must not be null, because its position is read for placement. onHide replaces any
		/// earlier callback, including with null.
		/// </summary>
		public void Init(string title, string text, string icon, RectTransform target, List<WindowView> effects, bool isForUse, Action onHide = null, bool moveable = false)
		{
		    
		    _title.text = title;
		    _text.text = text;
		    
		    UISupport.SetSprite(_icon, icon);

		    _onHide = onHide;
		    _target = target.position;
		    _moveable = moveable;
		    
			_buttonUse.gameObject.SetActive(isForUse);
			_buttonRemove.gameObject.SetActive(isForUse);
			_buttonOk.gameObject.SetActive(!isForUse);
			
			SetEffects(effects);
			
			Active();
		}
		
		/// <summary>
		/// A view is shown only if an effect exists at its index. With 2 effects and 4 views, views
		/// 0 and 1 are filled and views 2 and 3 are hidden. Effects beyond the number of views are
		/// never shown.
		/// </summary>
		private void SetEffects(List<WindowView> effects)
		{
			for (var i = 0; i < _effectViews.Length; i++)
			{
				_effectViews[i].gameObject.SetActive(i < effects.Count);
				
				if (i < effects.Count)
				{
					// Only the effect's Localization key is translated here; Value and Icon are
					// passed on as they are.
					_effectViews[i].Set(_localization.Get(effects[i].Localization), effects[i].Value, effects[i].Icon);
				}
			}
		}
		
		public override void Hide()
		{
		    base.Hide();
		    
		    if (_onHide != null)
		    {
		  	    _onHide.Invoke();  
		    }
		}
    }    
}
