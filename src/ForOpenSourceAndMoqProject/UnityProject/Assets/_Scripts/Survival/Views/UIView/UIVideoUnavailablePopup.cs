/*
 * Sliding popup offering a single item slot with take and close buttons. The close button and the
 * window's own close hook share one callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Widgets.Keypad;
using Prefabs.Ui.Upgradable_objects;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Survival.Views.UIView {
	public class UIVideoUnavailablePopup : SlidingWindowPrefab {
		#region Fields
		
		[SerializeField] private UISimpleButton _takeButton;
		[SerializeField] private UISimpleButton _closeButton;
		[SerializeField] private UIUpgradableResultSlot _slot;

		#endregion

		#region Public API

		public void Listen(Action onTake, Action onClose) {
			_closeButton.Listen(onClose);
			ListenClose(onClose);
			_takeButton.Listen(onTake);
		}

		public override void Unlisten() {
			_closeButton.Unlisten();
			_takeButton.Unlisten();
		}

		public void SetSlot(Item item, int count) {
			// The last two arguments are fixed at false and -1 for every slot shown here.
			_slot.Set(item, count, false, -1);
		}

		/// <summary>
		/// Hiding the slot keeps its content, so a later ShowSlot(true) shows the item from the
		/// last SetSlot call.
		/// </summary>
		public void ShowSlot(bool show) {
			_slot.gameObject.SetActive(show);
		}
		#endregion
	}
}
