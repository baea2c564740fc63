/*
 * Provides the output slot of a manufacture station. When selected, it finds the cell with the
 * same uid and Path through InteractableManager and puts the inventory selecter on it without
 * animation, with the finger image hidden. When that cell reports a set, the slot counts it as a
 * press, once.
 */
using System;
using DG.Tweening;
using Survival.Windows.Panels;
using Survival.Windows.Panels.ManufactureStation;
using Survival.Widgets.UI.Cells;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentStationOutput : MonoBehaviour, IInteractableComponent
	{
		private Transform _parent;
		public string Uid;
		[Inject] private UnregisterInteractable _unregister;
		[Inject] private InteractableSelecterInventory _selecter;
		[Inject] private  InteractableManager _interactableManager;
		[Inject] private  ManufactureManager _manufactureManager;

		public string ComponentUid { get; private set; }
		public string Path { get; set; }
		public bool IsCustomizedSelect => true;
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
			var rect = _interactableManager.GetComponentTransform(Path, ComponentUid);
			if (rect == null)
			{
				return;
			}

			var cell = rect.GetComponent<UIDragItemCell>();

			// The handler unsubscribes itself after the first set, so it reports a single press.
			cell.ListenSet(() =>
			{
				OnClick();
				cell.UnlistenSet();
			});

			_selecter.gameObject.SetActive(true);
			_selecter.transform.position = rect.position;
			_selecter.Finger.enabled = false;
		}

		public void Deselect()
		{
			Debug.Log($"[InteractableComponentStationOutput] Deselect");
			// Re-enables the finger image hidden by Select, so other users of the shared selecter
			// show it again.
			_selecter.Finger.enabled = true;
			_selecter.gameObject.SetActive(false);
		}

		public void SetComponentUid(string uid)
		{
			ComponentUid = uid;
			Uid = ComponentUid;
		}

		private Action<string, string> _onPress;

		public void OnClick()
		{
			_onPress?.Invoke(Path, ComponentUid);
		}
	}
}
