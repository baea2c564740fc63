/*
 * Runs the popup for buying more processes. Listen fills the view with each timer's duration and
 * cost and wires the click and close handlers. A click on an offer whose timer costs nothing
 * records the index and starts the video path through ProcessesManager, while a paid offer is
 * bought at once by index. OnCompleteVideo buys the recorded index only on a successful result,
 * then fires the back signal to close the popup.
 */
using UnityEngine;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using Survival.Controllers;
using Spreadsheets.Stepables;
using Survival.Widgets.UI.Button;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
	public class BuyMoreManager : AbstractWindowManager, IPopUp
	{
		private readonly BuyMoreView _view;
		private readonly ProcessesManager _processesManager;
		private readonly OnBack _back;

		private readonly DefaultNamespace.AdvertiseShow _advertise;
		
		private int _advertiseIndex;

		public BuyMoreManager(BuyMoreView view, ProcessesManager processesManager, OnBack back, DefaultNamespace.AdvertiseShow advertise) : base(view)
		{
			_view = view;
			_processesManager = processesManager;
			_back = back;
			_advertise = advertise;
		}

		public override void Listen()
		{
			_view.SetTimers(_processesManager.GetTimesInTimers());
			_view.Listen(OnClick, OnClose, _processesManager.GetCostsInTimers());
		}

		private void OnClose() => _back.Fire();

		private void OnClick(int index)
		{
			Debug.Log("Click " + index);
			// Zero cost is the video offer, the same test BuyMoreButton uses to choose the video
			// button.
			if (_processesManager.GetTimer(index).Cost == 0)
			{
				// Kept so OnCompleteVideo knows which offer to buy when the video result arrives.
				_advertiseIndex = index;
				_processesManager.BuyProcessByVideo(3);
			}
			else
			{
				_processesManager.BuyProcess(index);
			}
			
		}

		private void WatchVideo()
		{
			OnCompleteVideo(Result.Success);
		}

		/// <summary>
		/// Any result other than Success leaves the purchase undone and the popup open.
		/// </summary>
		private void OnCompleteVideo(Result result)
		{	
			if (result != Result.Success)
			{
				return;
			}
			_processesManager.BuyProcess(_advertiseIndex);
			OnClose();
		}
	}
}
