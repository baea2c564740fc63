/*
 * Alert window that shows thirst and hunger counts, each drawn in a color the caller picks. The
 * close, net and rain buttons are bound to caller actions. The close button and the window's close
 * hook run the same callback.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;


namespace Survival.Views.UIView {
	public class UIThirstHungerAlertView : AbstractWindowPrefab {
		#region Fields

		[SerializeField] private UISimpleButton _close;
		[SerializeField] private UISimpleButton _net;
		[SerializeField] private UISimpleButton _rain;
		[SerializeField] private Image _thirstImage;
		[SerializeField] private Text _thirstText;
		[SerializeField] private Image _hungerImage;
		[SerializeField] private Text _hungerText;

		#endregion

		#region Public API

		public void Listen(Action onClose, Action onNet, Action onRain) {
			_close.Listen(onClose);
			ListenClose(onClose);
			_net.Listen(onNet);
			_rain.Listen(onRain);
		}

		public override void Unlisten() {
			_close.Unlisten();
			_net.Unlisten();
			_rain.Unlisten();
		}

		/// <summary>
		/// Only the text changes; the hunger image keeps whatever the prefab set.
		/// </summary>
		public void SetHunger(int count, Color color) {
			_hungerText.color = color;
			_hungerText.text = count.ToString();
		}

		public void SetThirst(int count, Color color) {
			_thirstText.color = color;
			_thirstText.text = count.ToString();
		}
		
		#endregion
	}
}
