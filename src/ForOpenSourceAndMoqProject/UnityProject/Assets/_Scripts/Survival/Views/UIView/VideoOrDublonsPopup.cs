/*
 * Sliding popup that lets the player pay either with a video or with dublons. Set puts an
 * uppercased header and the description in place and chooses the price display. Listen binds the
 * video, dublons and close buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Survival.Views.UIView {
	public class VideoOrDublonsPopup : SlidingWindowPrefab {
		#region Fields

		[SerializeField] private UISimpleButton _video;
		[SerializeField] private UISimpleButton _dublons;
		[SerializeField] private UISimpleButton _close;
		[SerializeField] private Text _header;
		[SerializeField] private Text _description;
		[SerializeField] private Text _dudlonsCost;
		[SerializeField] private Text _free;
		[SerializeField] private Image _dublon;

		#endregion

		#region Public API

		public void Set(int dublonsCost, string headerText, string descrText) {
			_header.text = headerText.ToUpper();
			_description.text = descrText;
			// A cost of exactly zero shows the free label and hides the number and dublon icon.
			// Any other value, negative ones included, is printed; for example, 25 shows "25" next
			// to the icon.
			if (dublonsCost == 0) {
				_free.Activate();
				_dudlonsCost.Deactivate();
				_dublon.Deactivate();
			} else {
				_free.Deactivate();
				_dudlonsCost.Activate();
				_dublon.Activate();
				_dudlonsCost.text = dublonsCost.ToString();
			}
		}

		/// <summary>
		/// Only the video button is hidden; the dublons option stays available.
		/// </summary>
		public void ShowVideoButton(bool show) {
			_video.gameObject.SetActive(show);
		}

		public void Listen(Action onVideo, Action onDublons, Action onClose) {
			_video.Listen(onVideo);
			_dublons.Listen(onDublons);
			_close.Listen(onClose);
		}

		public override void Unlisten() {
			_video.Unlisten();
			_dublons.Unlisten();
			_close.Unlisten();
		}

		#endregion
	}
}
