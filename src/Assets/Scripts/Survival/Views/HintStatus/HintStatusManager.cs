/*
 * Routes hint requests to one shared HintStatusView. A repeat request for the uid already open
 * toggles it closed, and any other uid replaces it. Close deactivates the view and runs every
 * close callback gathered so far.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Views.HintStatus
{
	public class HintStatusManager
	{
		public enum HintDirection { Under, Above, Left, Right }
		
		private HintStatusView _view;
		private string _previous;

		private List<Action> _onClose = new List<Action>();

		public HintStatusManager(HintStatusView view)
		{
			_view = view;
		}
		
		public void Show(Vector2 point,string uid, HintDirection direction, HintStatusView.HintType type, Action onClose = null)
		{
			if (onClose != null)
			{
				// The callback is stored before the view check, so it is kept even when nothing
				// ends up shown.
				_onClose.Add(onClose);
			}
			
			if(_view == null || _view.gameObject == null)
			{
				return;
			}
			
			if (_view.gameObject.activeSelf && _previous == uid)
			{
				Close();
				return;
			}
			
			_previous = uid;
			
			_view.Show(null);
			_view.Show(point, uid, direction, Close, type);
		}

		public void Close()
		{
			if (_view != null && _view.gameObject != null && _view.gameObject.activeSelf)
			{
				_view.gameObject.SetActive(false);

				// Callbacks run only when the view was active at the time of closing.
				for (int i = 0; i < _onClose.Count; i++)
				{
					Action action = _onClose[i];
					action?.Invoke();
				}
			}
		}
	}
}
