/*
 * Popup describing a clothing item. Init fills the title, text, icon and as many effect rows as
 * the prefab holds, stores the target position and callbacks, chooses which buttons appear and
 * activates the popup. Start wires the buttons to remove the selected item, repair, equip or
 * close. Remove goes through the selection manager and then hides, and hiding also runs the
 * caller's hide callback.
 */
using UnityEngine;
using System;
using Survival.Scales.DataBase;
using Save;
using Containers.Models;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using Zenject;
using UnityEngine.UI;
using InteractableDescription.Enums;
using InteractableDescription.Views.Helpers;
using Other.UISupport;

namespace InteractableDescription.Views
{
	public class ClothDescription : BaseDescription
	{
		[Inject] private SelectionManager _selectionManager;
		[Inject] private LocalizationManager _localization;

		[SerializeField] private Text _title;
		[SerializeField] private Text _text1;
		[SerializeField] private Image _icon;
		[SerializeField] private Text _count;

		[SerializeField] private UISimpleButton _buttonRemove;
		[SerializeField] private UISimpleButton _buttonClose;
		[SerializeField] private UISimpleButton _buttonOk;
		[SerializeField] private UISimpleButton _buttonRepair;
		[SerializeField] private UISimpleButton _buttonEquip;

		[SerializeField] private EffectInfoView[] _effectViews;

		private Action _onHide;
		private Action _onMake;
		private Action _onRepair;
		private Action _onEquip;

		public override DescriptionType Type => DescriptionType.Cloth;
		private void Start()
		{
			// All listeners are attached in one try block, so the first missing button stops the
			// wiring of the buttons after it; the logged error names the prefab.
			try
			{
				_buttonRemove.Listen(Remove);
				_buttonOk.Listen(Hide);
				_buttonRepair.Listen(Repair);
				_buttonEquip.Listen(Equip);
				_buttonClose.Listen(Hide);
			}
			catch (NullReferenceException)
			{
				Debug.LogErrorFormat("[{0}] some button on prefab '{1}' is null!",
					GetType(), name);
			}
		}

		private void Remove()
		{
			_selectionManager.OnRemove();
			Hide();
		}

		private void Find()
		{
			Debug.Log("<color=red>Метод Find еще не определен!");
		}

		public void Init(
			string title,
			string text1,
			string icon,
			RectTransform target,
			System.Collections.Generic.List<WindowView> effects,
			bool canDrop = true,
			Action onHide = null,
			bool moveable = false,
			Action onRepair = null,
			Action onEquip = null
		)
		{
			_title.text = title;
			_text1.text = text1;
			
			UISupport.SetSprite(_icon, icon);
			_onHide = onHide;
			// Only the target's position is stored; Draw later runs the arrow calculation from it.
			_target = target.position;
			_moveable = moveable;

			//refresh our view
			SetEffects(effects);

			// When dropping is allowed and the selected item can be destroyed, Remove replaces Ok;
			// otherwise only Ok is offered.
			if (canDrop && _selectionManager.IsSelectedDesctructable())
			{
				_buttonOk.Deactivate();
				_buttonRemove.Activate();
			}
			else
			{
				_buttonOk.Activate();
				_buttonRemove.Deactivate();
			}

			// Repair is offered only outside sandbox mode and when a repair action is given, and
			// then Equip is hidden; otherwise Equip shows only if an equip action exists.
			if (onRepair != null && !SaveGameManager.SandboxEnabled)
			{
				_buttonRepair.Activate();
				_buttonEquip.Deactivate();
				_onRepair = onRepair;
			}
			else
			{
				_buttonEquip.gameObject.SetActive(onEquip != null);

				_onEquip = onEquip;

				_buttonRepair.Deactivate();
			}

			UpdateCount();
			Active();
		}

		private void SetEffects(System.Collections.Generic.List<WindowView> effects)
		{
			for (int i = 0; i < _effectViews.Length; i++)
			{
				// With three effect views and one effect, only view 0 is filled and shown; effects
				// beyond the number of views are not shown.
				_effectViews[i].gameObject.SetActive((i < effects.Count));
				if (i < effects.Count)
				{
					_effectViews[i].Set(_localization.Get(effects[i].Localization), effects[i].Value, effects[i].Icon);
				}
			}
		}

		private void UpdateCount()
		{
			Cell select = _selectionManager.Selected;
			// The count is left blank when no cell is selected.
			_count.text = select != null ? select.Quantity.ToString() : string.Empty;
		}

		public override void Hide()
		{
			// The base hide runs first, so the callback sees the popup already inactive.
			base.Hide();
			if (_onHide != null)
			{
				_onHide();
			}
		}

		private void Make()
		{
			if (_onMake != null)
			{
				_onMake();
			}
		}

		private void Repair()
		{
			if (_onRepair != null)
			{
				_onRepair();
			}
		}

		private void Equip()
		{
			if (_onEquip != null)
			{
				_onEquip();
			}
		}
	}
}
