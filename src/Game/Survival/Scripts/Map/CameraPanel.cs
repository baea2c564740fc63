/*
 * Map panel with the zoom-out and home buttons and a touchpad that drives the camera rig's pitch
 * and yaw. Init must run before Listen, because enabling scroll uses the player and the touchpad
 * that Init stores. Listening turns touchpad input on and Unlisten turns it off.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Acme.Joys;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Zenject;
using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
	public class CameraPanel : AbstractPanel
	{
		[SerializeField]
		private UISimpleButton _zoomOutButton;

		[SerializeField]
		private UISimpleButton _homeButton;

		private System.Collections.Generic.List<LocationView> _locations;
		
		private LocalizationManager _localization;
		
		private bool _isPlaying;
		
		private JoysPlayer _player;

		private UITouchpad PanView;
		
		private void Start()
		{
			// Moved to the first sibling so it sits behind the other UI under the same parent,
			// which draws on top of it.
			transform.SetAsFirstSibling();
		}	

		public void Init(JoysPlayer player)
		{
			_player = player;
			
			// The touchpad is taken from the same GameObject as this panel.
			PanView = GetComponent<UITouchpad>();
		}

		public void Listen(Action onZoomOut, Action home)
		{
			_zoomOutButton.Listen(onZoomOut);
			_homeButton.Listen(home);
			
			EnableScroll();
		}
		
		public override void Unlisten()
		{
			_zoomOutButton.Unlisten();
			_homeButton.Unlisten();
			
			DisableScroll();
		}

		public void EnableScroll()
		{
			// Touchpad motion is fed straight into the player's Pitch and Yaw setters.
			PanView.Listen(_player.Pitch.Set, _player.Yaw.Set);
			ActiveZoomButton(false);
		}
		
		public void DisableScroll()
		{
			// Motion is stopped before unlistening so no movement already under way carries on.
			PanView.StopMove();
			PanView.Unlisten();
			ActiveZoomButton(true);
		}

		public void ActiveZoomButton(bool active)
		{
			
		}
	}
}
