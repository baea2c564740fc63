/*
 * View of the buy-more popup. SetTimers prints each offer's duration in two parallel text sets
 * using the localized unit words. Listen gives button i the cost at index i and makes it report i
 * to the click handler. Unlisten detaches every button and the close button.
 */
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Other.UISupport;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
	public class BuyMoreView : SlidingWindowPrefab, IPopUp
	{
		[Inject] private LocalizationManager _localization;
		
		[SerializeField] private BuyMorePrintTime[] _printTime1; 
		[SerializeField] private BuyMorePrintTime[] _printTime2; 
		[SerializeField] private BuyMoreButton[] _buttons; 
		
		[SerializeField] private Widgets.UI.Button.UISimpleButton _close;
		public void SetTimers(int[] time)
		{
			// The three forms are read from keys Hour1 to Hour3 in the BuyProcessWindow table,
			// matching the one, two and other slots that BuyMorePrintTime expects.
			string[] hours = GetStringHours();
			string[] days = GetStringDays();
			// The loop runs over _printTime1's length and indexes _printTime2 and time with the
			// same i, so both must be at least that long.
			for (int i = 0; i < _printTime1.Length; i++)
			{
				_printTime1[i].Set(time[i], hours, days);
				_printTime2[i].Set(time[i], hours, days);
			}
		}
		public void Listen(System.Action<int> onClick, System.Action onClose, int[] _costs)
		{
			for (int i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].Set(_costs[i]);
				// The index i passed here is what OnClick receives, so button order must match the
				// order of the cost and timer arrays.
				_buttons[i].Listen(onClick, i);
			}
			_close.Listen(onClose);
		}

		public override void Unlisten()
		{
			for (int i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].Unlisten();
			}
			_close.Unlisten();
		}
		
		private string[] GetStringHours()
		{
			string[] s = new string[3];
			for (int i = 0; i < s.Length; i++)
			{
				s[i] = _localization.Get("BuyProcessWindow", "Hour" + (i + 1));
			}
			return s;
		}
		
		private string[] GetStringDays()
		{
			string[] s = new string[3];
			for (int i = 0; i < s.Length; i++)
			{
				s[i] = _localization.Get("BuyProcessWindow", "Day" + (i + 1));
			}
			return s;
		}
	}
}
