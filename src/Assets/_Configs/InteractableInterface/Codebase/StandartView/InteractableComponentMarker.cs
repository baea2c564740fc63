/*
 * Connects a map marker to the interactable system, taking its uid from the Marker's SupportUid.
 * Select and Deselect drive the highlight: the circle object, the marker's always-visible flag and
 * an animator bool. A click reports to the press callback, then drops a one-shot IsSelect
 * highlight.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using Markers.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentMarker : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		public GameObject CircleObject;
		[SerializeField] private Animator _animator;
		[SerializeField] private string _uid;
		/// <summary>
		/// Both flags keep Deselect from removing the highlight; IsSelect is cleared by the next
		/// click.
		/// </summary>
		[HideInInspector] public bool IsAlwaysSelect;
		[HideInInspector] public bool IsSelect;

		private Marker _marker;
		private Action<string, string> _onPress;

		private static readonly int Pulse = Animator.StringToHash("Pulse");

		/// <summary>
		/// Reads _marker, so SetComponentUid(Marker) must run before anything asks for the uid.
		/// </summary>
		public string ComponentUid => _marker.SupportUid;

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
			if (this == null || gameObject == null || _animator == null)
			{
				return;
			}

			_marker.IsAlwaysVisible = true;
			CircleObject.SetActive(true);
			_animator.SetBool(Pulse, true);
		}

		public void Deselect()
		{
			if (_marker == null || _animator == null)
			{
				return;
			}

			// A forced or pending selection keeps the highlight on.
			if (IsAlwaysSelect || IsSelect)
			{
				return;
			}

			_marker.IsAlwaysVisible = false;
			_animator.SetBool(Pulse, false);
			CircleObject.SetActive(false);
		}

		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}

		/// <summary>
		/// The marker's SupportUid overwrites whatever uid was serialized.
		/// </summary>
		public void SetComponentUid(Marker marker)
		{
			_marker = marker;
			_uid = ComponentUid;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// Clicks are ignored entirely while no callback is registered, so the IsSelect flag is
			// kept as well.
			if (_onPress == null) return;

			_onPress(Path, ComponentUid);
			if (IsSelect)
			{
				IsSelect = false;
				Deselect();
			}
		}

		/// <summary>
		/// Reapplies the highlight state each time the object is enabled, since the animator and
		/// circle may have been reset while it was inactive.
		/// </summary>
		private void OnEnable()
		{
			if (IsSelected || IsSelect)
				Select();
			else
				Deselect();
		}
	}
}
