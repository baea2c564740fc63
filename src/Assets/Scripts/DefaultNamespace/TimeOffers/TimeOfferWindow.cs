/*
 * Sliding window for one offer that shows reward slots, cost text and a countdown. Update reads
 * _offer every frame, so SetOffer must be called before the window becomes active. When the time
 * runs out Update invokes the stored close callback. Each frame it also moves the window, and then
 * a HintStatusView, to the end of their sibling order.
 */
using Acme.Utils;
using DefaultNamespace.ModernShop;
using Survival.Views.HintStatus;
using Survival.Views.UI.Elements;
using Survival.Views.UIView;
using Survival.Widgets.Things_Properties;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.TimeOffers
{
	public class TimeOfferWindow : SlidingWindowPrefab
	{
		[SerializeField]
		private UISimpleButton _closeButton;

		[SerializeField]
		private UISimpleButton _buyButton;
		[SerializeField]
		private Text _buyButtonText;


		[SerializeField]
		private Text _timerText;

		[SerializeField]
		private UIUpgradableResultSlot[] _slots;

		private System.Action _onClose;

		private TimeOffer _offer;
		
		private HintStatusView _hintStatusView;

		public TimeOffer Offer
		{
			get { return _offer; }
		}

		public void Listen(System.Action onClose, System.Action onBuy)
		{
			_closeButton.Listen(onClose);
			// Kept so Update can close the window when the offer expires.
			this._onClose = onClose;
			_buyButton.Listen(onBuy);
		}

		public override void Unlisten()
		{
			_closeButton.Unlisten();
			_buyButton.Unlisten();
		}

		public void SetOffer(TimeOffer offer)
		{
			_offer = offer;
		}

		public void SetItems(System.Collections.Generic.List<ModernShopView.Thing> items)
		{
			if (_slots == null || items == null)
				return;

			for (int index = 0; index < _slots.Length; index++)
			{
				// Slots beyond the item count are hidden: 4 slots with 2 items leave slots 2 and 3
				// inactive.
				_slots[index].gameObject.SetActive(index < items.Count);

				if (index < items.Count)
				{
					// A quantity of 1 is passed as 0, and any other quantity is passed unchanged.
					_slots[index].Set(items[index].Item,
						items[index].Quantity != 1 ? items[index].Quantity : 0,
						false,
						-1);
					HintStatusComponent component = _slots[index].GetComponent<HintStatusComponent>();
					if (component != null)
					{
						component.SetUid(items[index].Item.Uid.Uid);
					}
				}
			}
		}

		public void SetCostOnButton(string cost)
		{
			_buyButtonText.text = cost;
		}

		private void SetTime(long time)
		{
			_timerText.text = TimeUtil.GetHMSFromSecons(time);
		}

		private void Update()
		{
			if (_offer.GetRemainingTime() > 0)
			{
				SetTime(_offer.GetRemainingTime());
			}
			else
			{
				// This fires on every frame while expired until the window is removed.
				_onClose?.Invoke();
			}

			// The window is moved last first, then the hint view, so the hint view ends up after
			// the window.
			transform.SetAsLastSibling();
			if (_hintStatusView == null)
			{
				// The lookup result is cached, and the lookup is retried each frame until one is
				// found.
				_hintStatusView = FindObjectOfType<HintStatusView>();
			}

			if (_hintStatusView != null)
			{
				_hintStatusView.transform.SetAsLastSibling();
			}
		}
	}
}
