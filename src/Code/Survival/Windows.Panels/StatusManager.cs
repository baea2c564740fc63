/*
 * Connects the status Show and Hide signals to the HUD status bar's show and hide handlers; Listen
 * subscribes both, and Unlisten removes both.
 */
using Acme.Gui.Interfaces;
using Survival.Views.Panels;
using Survival.Signals;
using UnityEngine;
using Object=UnityEngine.Object;

namespace Survival.Windows.Panels
{
	public class StatusManager
	{
		private readonly UIHudStatusBar _view;
		private readonly StatusSignals _status;

		public StatusManager(UIHudStatusBar hide, StatusSignals status)
		{
			_view = hide;
			_status = status;
		}
		
		public void Listen()
		{
			_status.Show.Listen(_view.ShowStatus);
			_status.Hide.Listen(_view.HideStatus);
		}
		
		public void Unlisten()
		{
			_status.Hide.Unlisten(_view.HideStatus);
			// Hide is removed first, so a ZenjectException while removing Show is only logged and
			// never leaves Hide attached.
			try
			{
				_status.Show.Unlisten(_view.ShowStatus);
			}
			catch (Zenject.ZenjectException e)
			{
				Debug.LogError("[StatusManage.Unlisten] Zenject Error Unlisten ShowStatus");
				Debug.LogError(e.Message);
			}
		}
	}
}
