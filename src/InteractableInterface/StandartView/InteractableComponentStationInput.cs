/*
 * Provides the input slot of a manufacture station. When selected, it finds the paired source cell
 * through InteractableManager and listens for drags that end on this slot. It also loops the
 * inventory selecter from the cell to the slot. A drop that ends on this GameObject counts as a
 * press.
 */
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using Survival.Windows.Panels.ManufactureStation;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentStationInput : MonoBehaviour, IInteractableComponent
	{
		public string Uid;
		[Inject] private UnregisterInteractable _unregister;
		[Inject] private InteractableSelecterInventory _selecter;
		[Inject] private  InteractableManager _interactableManager;

		public string ComponentUid { get; private set; }
		public string Path { get; set; }
		public bool IsCustomizedSelect => true;
		public bool IsSelected { get; set; }


		private UIDragItemCell _cell;

		public void Listen(System.Action<string, string> onPress)
		{
			_onPress = onPress;
		}

		public void Unlisten()
		{
			_onPress = null;
		}

		public void Select()
		{
			// The source cell shares this Path and has this uid without "Input", e.g. "OreInput"
			// looks up "Ore". No highlight is shown when it is not found.
			var rect = _interactableManager.GetComponentTransform(Path, ComponentUid.Replace("Input", string.Empty));
			if (rect == null)
			{
				return;
			}
			
			_cell = rect.GetComponent<UIDragItemCell>();
			// The drop counts only if the ended drag's object is this slot's GameObject.
			_cell.ListenEndDrag(null, (o) =>
			{
				if (gameObject == o)
				{
					OnClick();
				}
			});
			
			_selecter.gameObject.SetActive(true);
			_selecter.transform.DOKill();
			_selecter.transform.position = rect.position;
			// The completion calls Select again, so each 2-second cycle also repeats the lookup
			// and the drag subscription until Deselect kills the tween.
			_selecter.transform.DOMove(transform.position, 2).SetEase(Ease.InOutCubic)
				.OnComplete(Select);
		}

		public void Deselect()
		{
			Debug.Log($"[InteractableComponentStationInput] Deselect");

			_selecter.transform.DOKill();
			_selecter.gameObject.SetActive(false);
		}

		public void SetComponentUid(string uid)
		{
			ComponentUid = uid;
			Uid = ComponentUid;
		}

		private System.Action<string, string> _onPress;

		/// <summary>
		/// Stops listening for drag ends after reporting the press, so one completed drop produces
		/// one press.
		/// </summary>
		public void OnClick()
		{
			if (_onPress == null) return;
			
			_onPress(Path, ComponentUid);
			if (_cell)
			{
				_cell.UnlistenEndDrag();
			}
		}
	}
}
