/*
 * Provides a standard interactable window with a serialized uid. Whenever it is enabled or
 * disabled, it calls the update callback that WindowData.Listen registered, so listeners learn
 * that the set of active windows has changed.
 */
using System;
using UnityEngine;
using InteractableInterface.Interfaces;

namespace InteractableInterface.StandartView
{
	public class InteractableWindow : MonoBehaviour, IInteractableWindow
	{
		[SerializeField] private string _uid;
		private Transform _parent;
		private Action _updateState;

		public string WindowUid => _uid;
		public bool IsActive => gameObject.activeInHierarchy;

		public void Listen(Action onUpdate)
		{
			_updateState = onUpdate;
		}

		public void Unlisten()
		{
			_updateState = null;
		}

		private void OnEnable()
		{
			if (_updateState != null)
			{
				_updateState();
			}
		}

		private void OnDisable()
		{
			if (_updateState != null)
			{
				_updateState();
			}
		}
	}
}
