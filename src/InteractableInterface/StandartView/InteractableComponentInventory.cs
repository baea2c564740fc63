/*
 * Provides an inventory component with no pointer handler of its own; OnClick must be called from
 * outside. Its highlight is the injected InteractableSelecterInventory, which is animated
 * repeatedly from this object toward a target transform. The uid and target come from Set. OnStart
 * copies the uid and Path into the values that OnClick reports.
 */
using System;
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using UnityEngine;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentInventory : MonoBehaviour, IInteractableComponent
	{
		public Action<string, string> _onPress;

		private Transform _target;
		private Transform _parent;

		[Inject] private UnregisterInteractable _unregister;
		[Inject] private InteractableSelecterInventory _selecterInventory;

		private string _uid;
		private string _path;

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

		/// <summary>
		/// Each tween moves from this object to the target over 2 seconds. Its completion calls
		/// Select again, which resets the position and restarts the move, so it loops until
		/// Deselect kills it. DOKill first stops any tween already running on the selecter.
		/// </summary>
		public void Select()
		{
			Debug.Log($"[InteractableSelecteInventory] Select");

			_selecterInventory.gameObject.SetActive(true);
			_selecterInventory.transform.DOKill();
			_selecterInventory.transform.position = transform.position;
			_selecterInventory.transform.DOMove(_target.position, 2).SetEase(Ease.InOutCubic)
				.OnComplete(Select);
		}

		public void Deselect()
		{
			Debug.Log($"[InteractableSelecteInventory] Deselect");

			_selecterInventory.transform.DOKill();
			_selecterInventory.gameObject.SetActive(false);
		}

		/// <summary>
		/// Does nothing; the uid is assigned only through Set.
		/// </summary>
		public void SetComponentUid(string uid)
		{
		}

		public void Set(string uid, Transform target)
		{
			ComponentUid = uid;
			_target = target;
		}

		/// <summary>
		/// OnClick reports these copies, so OnStart must run after Set and after Path is assigned.
		/// Otherwise the copies stay null.
		/// </summary>
		internal void OnStart()
		{
			_uid = ComponentUid;
			_path = Path;
		}

		public void OnClick()
		{
			_onPress?.Invoke(_path, _uid);
		}
	}
}
