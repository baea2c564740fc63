/*
 * Provides a clickable component that, like the basic one, reports Path and uid on a pointer
 * click. It also has a second callback, registered through the Listen(Action<string>) overload,
 * that receives the uid whenever IsSelected is set to true. Select and Deselect are empty.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentBelt : MonoBehaviour, IPointerClickHandler, IInteractableComponent
	{
		[SerializeField] private string _uid;
		[SerializeField] private bool _isCustomizedHighlited;
		private Transform _parent;

		[Inject] private UnregisterInteractable _unregister;

		private bool _isSelect;
		private Action<string, string> _onPress;
		private Action<string> _onSelect;

		public string ComponentUid => _uid;
		public string Path { get; set; }
		public bool IsCustomizedSelect => _isCustomizedHighlited;

		/// <summary>
		/// Setting true fires the select callback on every assignment, even if the value was
		/// already true; setting false fires nothing.
		/// </summary>
		public bool IsSelected
		{
			get => _isSelect;
			set
			{
				_isSelect = value;
				if (_isSelect)
				{
					_onSelect?.Invoke(ComponentUid);
				}
			}
		}

		public void Listen(Action<string, string> onPress)
		{
			_onPress = onPress;
		}

		public void Unlisten()
		{
			_onPress = null;
		}

		public void Select()
		{
		}

		public void Deselect()
		{
		}

		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}

		/// <summary>
		/// Overload of Listen that takes a single-string callback: it sets the select callback and
		/// leaves the press callback unchanged.
		/// </summary>
		public void Listen(Action<string> onSelect)
		{
			_onSelect = onSelect;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			_onPress?.Invoke(Path, ComponentUid);
		}
	}
}
