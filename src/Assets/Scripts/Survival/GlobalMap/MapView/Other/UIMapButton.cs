/*
 * Turns a 2D collider into a map button. Callers register one of several callback shapes with
 * Listen, and mouse down and up shrink and then restore the scale. A release within 15 pixels of
 * the press invokes every callback that is set, and Unlisten clears them all.
 */
using System;
using Survival.Activities;
using Survival.Widgets.UI.Button;
using DG.Tweening;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
#pragma warning disable 649
	[RequireComponent(typeof(BoxCollider2D))]
	public class UIMapButton : MonoBehaviour
	{
		protected Action _callback;
		protected Action<string> _callbackWithUid;
		protected Action<Index> _callbackWithIndex;
		protected Action<int> _callbackWithId;
		/// <summary>
		/// Defaults to a no-op so the mouse handlers can call it without a null check. Unlisten
		/// puts this no-op back.
		/// </summary>
		protected Action<bool> _press = _ => { };

		protected string _uid;
		protected int _id;
		protected Index _index;

		protected float _beginScale;
		protected const float PRESS_TIME = 0.3f;

		private Vector3 _clickPoint;
		
		private void Start()
		{
			// Only the x scale is stored, and DOScale later applies it to all axes.
			_beginScale = transform.localScale.x;
		}

		public virtual void Listen(Action click)
		{
			_callback = click;
		}

		public virtual void Listen(Action<string> click, string uid)
		{
			_callbackWithUid = click;
			_uid = uid;
		}

		public virtual void Listen(Action<Index> click, Index index)
		{
			_callbackWithIndex = click;
			_index = index;
		}

		public virtual void Listen(Action<int> click, int uid)
		{
			_callbackWithId = click;
			_id = uid;
		}

		/// <summary>
		/// Replaces any earlier no-argument callback.
		/// </summary>
		public virtual void Listen(Action click, Action<bool> press)
		{
			_callback = click;
			_press = press;
		}

		public virtual void Unlisten()
		{
			_callback = null;
			_callbackWithId = null;
			_callbackWithIndex = null;
			_callbackWithUid = null;
			_press = _ => { };
		}

		private void OnMouseDown()
		{
			_press(true);
			
			if (IsListen())
			{
				transform.DOScale(_beginScale * .95f, PRESS_TIME);
			}

			_clickPoint = Input.mousePosition;

		}

		private void OnMouseUp()
		{
			_press(false);
			if (IsListen())
			{
				transform.DOScale(_beginScale, PRESS_TIME).OnComplete(OnPointerClick);
			}
			
			// If the pointer travels more than 15 screen pixels between press and release, it
			// counts as a drag. A 20 px pan, for example, skips Click, but the scale still
			// animates back.
			if (Mathf.Abs((_clickPoint - Input.mousePosition).magnitude) > 15)
			{
				return;
			}
			
			Click();
		}
		
		private bool IsListen()
		{
			return _callback != null || _callbackWithUid != null || _callbackWithId != null ||_callbackWithIndex != null;
		}

		private void Click()
		{
			// Nothing fires while a UISimpleButton is held. Otherwise each non-null callback runs,
			// so overloads set by separate Listen calls all fire.
			if (UISimpleButton.IsPressed)
			{
				return;
			}
			
			if (_callback != null)
			{
				_callback.Invoke();
			}

			if (_callbackWithUid != null)
			{
				_callbackWithUid.Invoke(_uid);
			}

			if (_callbackWithId != null)
			{
				_callbackWithId(_id);
			}

			if (_callbackWithIndex != null)
			{
				_callbackWithIndex(_index);
			}
		}

		private void OnPointerClick()
		{

		}
	}
}
