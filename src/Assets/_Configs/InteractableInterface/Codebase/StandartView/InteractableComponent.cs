/*
 * Provides a basic clickable component that reports its Path and serialized uid to the registered
 * press callback on a pointer click. Its Select and Deselect are empty, and unless
 * _isCustomizedHighlited is set, InteractableView highlights it with the shared selecter instead.
 */
using System;
using InteractableInterface.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
	public class InteractableComponent : MonoBehaviour, IPointerClickHandler, IInteractableComponent
	{
		[SerializeField] private string _uid;
		[SerializeField] private bool _isCustomizedHighlited;
		private Transform _parent;

		private bool _isDown = false;
		private Action<string, string> _onPress;

		public string ComponentUid => _uid;
		public string Path { get; set; }
		public bool IsCustomizedSelect => _isCustomizedHighlited;
		public bool IsSelected { get; set; }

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
		/// Nothing is reported while no callback is registered.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			OnPress();
		}
		
		private void OnPress()
		{
			_onPress?.Invoke(Path, ComponentUid);
		}
	}
}
