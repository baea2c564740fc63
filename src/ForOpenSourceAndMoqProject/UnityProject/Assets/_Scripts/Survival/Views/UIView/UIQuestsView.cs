/*
 * Hosts the quests window. The close button and the window's own close hook both run the same
 * callback, and panels are parented into the main and top slots. AttachTop also enables the Image
 * on the top slot.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView {
	public class UIQuestsView : AbstractWindowPrefab {
		#region Fields
		
		[SerializeField] private UISimpleButton _close;
		[SerializeField] private Transform _main;
		[SerializeField] private Transform _top;
		
		#endregion
		

		#region Public API

		public void Listen(Action onClose) {
			_close.Listen(onClose);
			ListenClose(onClose);
		}

		/// <summary>
		/// Only the close button is released here.
		/// </summary>
		public override void Unlisten() {
			_close.Unlisten();
		}
		
		public void AttachMain(IPanel panel) {
			panel.Attach(_main);
		}
		
		public void AttachTop(HealthManager topPanel) {
			topPanel.Attach(_top);
			_top.GetComponent<Image>().enabled = true;
		}

		public void DetachPanel(IPanel panel) {
			panel.Detach();
		}
		
		

		#endregion
		
	}
}
