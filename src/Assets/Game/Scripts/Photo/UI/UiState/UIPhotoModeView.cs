/*
 * Window that connects the photo-mode touch controls and two buttons to the caller. The move stick
 * drives the joystick's Sideways and UpDown axes, and the look touchpad drives Yaw and Pitch. The
 * action and home buttons call the given callbacks. Listen must run before Unlisten, because
 * Unlisten uses the pad properties that Listen fills in.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Joys;
using Survival.PhotoMode.Camera01.Controllers;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.PhotoMode
{
	public class UIPhotoModeView : AbstractWindowPrefab
	{
		[SerializeField] private GameObject _move;
		[SerializeField] private GameObject _look;
		[SerializeField] private UISimpleButton _action;
		[SerializeField] private UISimpleButton _home;
		public UITouchpad LookTouchpad { get; private set; }
		public UIStick MoveTouchpad { get; private set; }
		
		public void Listen(Action onAction, Action onHome, Joystick01 joystick)
		{
			MoveTouchpad = _move.GetComponent<UIStick>();
			if (_move == null)
				return;
			LookTouchpad = _look.GetComponent<UITouchpad>();
			if (_look == null)
				return;
			
			// Because these pass AxisActive.Set, each stick movement also reaches any feedback the
			// joystick's consumers attached.
			MoveTouchpad.Listen(joystick.Sideways.Set, joystick.UpDown.Set);
			LookTouchpad.Listen(joystick.Yaw.Set, joystick.Pitch.Set);
			
			_action.Listen(onAction);
			_home.Listen(onHome);
		}

		public override void Unlisten()
		{
			MoveTouchpad.StopMove();
			LookTouchpad.StopMove();
			UnlistenIJoypad(_move);
			_action.Unlisten();
			_home.Unlisten();
		}

		/// <summary>
		/// A missing object or missing IJoypad component is logged and skipped, not thrown. Only
		/// the move object is unlistened this way.
		/// </summary>
		private void UnlistenIJoypad(GameObject joystick)
		{
			if(!joystick)
			{
				Debug.LogErrorFormat("[{0}] gameObject == null", GetType());
				return;
			}

			var ij = joystick.GetComponent<Acme.Interfaces.IJoypad>();
			if(ij == null)
			{
				Debug.LogErrorFormat("[{0}] IJoypad == null in {1}", GetType(), joystick.name);
				return;
			}
			
			ij.Unlisten();
		}
	}
}
