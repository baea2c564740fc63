/*
 * Acceleration panel for a running trip. While it is shown, Update polls the remaining trip time
 * every frame, shows it as mm:ss with a cost from Cost.GetInt, and closes the panel when the time
 * reaches zero. Paying coins through the DublonSubtract signal, or a rewarded video that ends with
 * Ok, calls JourneyManager.BoostTrip.
 */
using Plugins.Extensions.Acme.Utils;
using Survival.Widgets.UI.Button;
using DefaultNamespace;
using Dublons.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.GlobalMap.MapView.PopWindows
{
#pragma warning disable 649
	public class AnchorSwimControl : MonoBehaviour
	{
		[Inject] private JourneyManager _journeyManager;
		[Inject] private AdvertiseShow _advertise;
		[Inject] private DublonSignals _dublonSignals;

		[SerializeField] private UISimpleButton _accCoinButton;
		[SerializeField] private UISimpleButton _accVideoButton;

		[SerializeField] private Text _time;
		[SerializeField] private Text _cost;

		private int _costAcceleration;

		public void Show(bool show)
		{
			// Refuses to open when no trip time remains, but closing is always allowed.
			if (_journeyManager.GetTripRemainingTime() <= 0 && show)
			{
				return;
			}
			
			gameObject.SetActive(show);
			if (show)
			{
				Listen();
			}
			else
			{
				Unlisten();
			}
		}

		private void Listen()
		{
			_accCoinButton.Listen(OnCoinAcc);
			_accVideoButton.Listen(OnVideoAcc);
		}

		private void SetTime(int time)
		{
			if (time <= 0)
			{
				Close();
				return;
			}
				
			// For example, 125 seconds gives 02 and 05, shown as "02:05". Minutes are not capped,
			// so 3725 seconds shows as "62:05".
			int minutes = time / 60;
			int seconds = time % 60;

			_time.text = (minutes.ToString("D2") + ":" + seconds.ToString("D2"));
			// The cost is recomputed every frame, so the coin price follows the shrinking
			// remaining time.
			_costAcceleration = Cost.GetInt(time);
			_cost.text = _costAcceleration.ToString();
		}

		private void Close()
		{
			Show(false);
		}

		private void OnVideoAcc()
		{
			_advertise.ShowVideo("boost.anchor.video", OnSuccessVideo);
		}

		private void OnSuccessVideo(Advertising.Enums.Result result)
		{
			if (result != Advertising.Enums.Result.Ok)
			{
				return;
			}

			OnSuccess();
		}

		private void OnSuccess()
		{
			_journeyManager.BoostTrip();
		}
		
		private void OnCoinAcc()
		{
			_dublonSignals.DublonSubtract.Fire(_costAcceleration, OnSuccess, null, "boost.anchor.coins");
		}

		private void Update()
		{
			SetTime(_journeyManager.GetTripRemainingTime());
		}

		private void Unlisten()
		{
			_accCoinButton.Unlisten();
			_accVideoButton.Unlisten();
		}

	}
}
