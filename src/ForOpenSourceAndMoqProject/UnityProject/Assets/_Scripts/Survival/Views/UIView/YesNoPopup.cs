/*
 * Sliding yes/no confirmation popup. The no button, the close button and the window's close hook
 * all run the no callback, so every dismissal counts as a refusal.
 */
using System;
using Acme.Gui.Abstractions;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView {
	public class YesNoPopup : SlidingWindowPrefab {
		#region Fields

		[SerializeField]
		private Text _description;
		[SerializeField]
		private Text _header;
		[SerializeField]
		private UISimpleButton _yesButton;
		[SerializeField]
		private UISimpleButton _closeButton;
		[SerializeField]
		private UISimpleButton _noButton;

		#endregion

		#region Public API

		public void Listen(Action onYes, Action onNo) {
			_closeButton.Listen(onNo);
			_noButton.Listen(onNo);
			_yesButton.Listen(onYes);
			ListenClose(onNo);
		}

		public override void Unlisten() {
			_closeButton.Unlisten();
			_noButton.Unlisten();
			_yesButton.Unlisten();
		}

		public void Refresh(string description, string header) {
			_description.text = description;
			_header.text = header.ToUpper();
		}

		/// <summary>
		/// false gives the yes button the green sprite and true gives it the gray one; the strings
		/// are sprite keys passed to SetSprite.
		/// </summary>
		public void SetGrayButtons(bool isGrayIcons) {
			_yesButton.GetComponent<Image>().
				SetSprite(isGrayIcons == false ? "GreenButton" : "GrayInactive2");
		}
		
		/// <summary>
		/// This has the opposite sense to SetGrayButtons: true here means green.
		/// </summary>
		public void SetNoGreen(bool isGreen) {
			_noButton.GetComponent<Image>().
				SetSprite(isGreen ? "GreenButton" : "GrayInactive2");
		}
		
		
        #endregion
	}
}
