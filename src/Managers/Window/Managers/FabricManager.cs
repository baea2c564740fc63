/*
 * Runs the fabric station panel. It shows the station's output storage, lets the player collect
 * that output into the stack container, and offers an ad video that boosts the output. Attach
 * takes the current station instance, which Listen and Unlisten register with the selection and
 * view, so Attach must run before them. Step is called repeatedly and refreshes the station at
 * most about once a second. It also updates the speed-up and collect buttons.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using DG.Tweening;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Views.UIPanels;
using Survival.Widgets;
using UnityEngine;
using Survival.Signals;
using Survival.Models;

namespace Survival.Windows.Panels
{
	public class FabricManager : IBackpack, IStepable
	{
		private readonly UIFabricPanel _view;
		private readonly SelectionManager _selection;
		private readonly AdvertiseShow _advertise;
		private readonly StationManager _stations;
		private readonly LocalizationManager _localization;
		private readonly AnalyticsManager _analytics;
		private readonly StackContainer _container;
		private readonly UIDragItem _dragItem;
		private readonly TestAdvSwitch _advSwitch;

		private int _clicked;

		private bool _isAdvEnable;
		private StationInstance _instance;
		private long _seconds;
		private float _lastTime;
		/// <summary>
		/// The last seen output state, so SetActiveCollect is called only when the state changes.
		/// </summary>
		private StationInstance.StoragesStateEnum _outputStorageState;

		public string Uid => "Fabric";
		public bool IsPaused { get; private set; }

		public FabricManager(UIFabricPanel view, SelectionManager selection, AdvertiseShow advertise, StationManager stations, LocalizationManager localization, AnalyticsManager analytics, StackContainer container, UIDragItem dragItem, TestAdvSwitch advSwitch)
		{
			_view = view;
			_selection = selection;
			_advertise = advertise;
			_stations = stations;
			_localization = localization;
			_analytics = analytics;
			_container = container;
			_dragItem = dragItem;
			_advSwitch = advSwitch;
		}

		public void Attach(UnityEngine.Transform parent)
		{
			_view.Attach(parent);
			_instance = _stations.Current;
		}

		public void Detach() =>
			_view.Detach();

		public void Listen()
		{
			_selection.PutFilter(PutFilter);
			_selection.Filter(FilterClick);
			_selection.Listen(Refresh);

			_selection.Register(_instance.StorageOutput);
			var name = _localization.Get("Station.Fabric", _instance.Name, false);
			_view.Listen(name, OnCollect, OnVideo, _dragItem);
			_view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
			_view.OpenCraftWindow(_instance.Manufacture.Recipe);
			_selection.Refresh();
			_advSwitch.Listen(AdvSwitch);
		}

		public void Unlisten()
		{
			_selection.Unlisten(Refresh);
			_selection.Unregister(_instance.StorageOutput);
			_selection.PutUnfilter(PutFilter);
			_selection.Unfilter(FilterClick);
			_view.ContainerUnlisten(_instance.StorageOutput);
			_view.Unlisten();
			_advSwitch.Unlisten(AdvSwitch);
		}

		private void AdvSwitch(bool isAdvEnable)
		{
			_isAdvEnable = isAdvEnable;
		}
		/// <summary>
		/// Only puts into the output storage are checked, and only against cell 0. A put is
		/// rejected if that cell is empty, holds another Uid, or would overflow the stack; 15 plus
		/// 6 of a thing with stack size 20 gives 21 and is refused. Every other put passes.
		/// </summary>
		private bool PutFilter(Cell cell, int index, CellContainer storage)
		{
			if (_instance != null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput && cell.Thing != null)
			{
				var storageCell = storage.Storage.Cells[0];
				if (storageCell.Thing == null)
				{
					return false;
				}

				if (storageCell.Thing.Uid.Uid != cell.Thing.Uid.Uid)
				{
					return false;
				}

				if (storageCell.Quantity + cell.Quantity > cell.Thing.StackSize)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// True for everything except an occupied cell of the output storage, which is the only
		/// case that returns false.
		/// </summary>
		private bool FilterClick(Cell cell, int index, CellContainer storage)
			=> _instance == null || _instance.StorageOutput == null || storage == null || storage.Storage != _instance.StorageOutput || cell == null || cell.Thing == null;

		private void OnClick(int index, IStorage storage) =>
			_selection.OnClick(index, storage);

		/// <summary>
		/// The first empty cell ends the method, which also skips the refresh and Fire below. Cells
		/// without enough space stay put, and the loop moves on.
		/// </summary>
		private void OnCollect()
		{
			foreach (var output in _instance.StorageOutput.Cells)
			{
				if (output.Thing == null)
				{
					return;
				}
				if (_container.IsEnoughSpace(output.Thing.Uid, output.Quantity))
				{
					_container.Put(output.Thing.Uid, output.Quantity);
					output.Reset();
				}
			}

			_selection.Refresh();
			_instance.StorageOutput.Fire();
		}

		private void Refresh()
		{
			_view.Refresh(_instance.StorageOutput);

			var currentOutput = _instance.IsEmptyStorages(_instance.StorageOutput);
			if (_outputStorageState != currentOutput)
			{
				_view.SetActiveCollect(currentOutput == StationInstance.StoragesStateEnum.FilledOut);

				_outputStorageState = currentOutput;
			}
		}

		private void OnVideo()
		{
			// The ad placement is "doublenet" for the LobsterTrap station and "craft" for every
			// other station.
			_advertise.ShowVideo(_instance.Name != "LobsterTrap" ? "craft" : "doublenet", OnComplete, null);
		}

		private void OnComplete(Advertising.Enums.Result advertiseResult)
		{
			if (advertiseResult != Advertising.Enums.Result.Success)
			{
				return;
			}

			foreach (var cell in _instance.StorageOutput.Cells)
			{
				if (cell.Thing != null)
				{
					// Doubling is capped at stack size (stack 20). A quantity of 8 doubles to 16,
					// so 8 is added. A quantity of 15 doubles to 30, so only 5 is added. A full
					// stack of 20 adds 0 and is skipped.
					var doubleOutcome = cell.Quantity * 2;
					if (doubleOutcome > cell.Thing.StackSize)
					{
						doubleOutcome = cell.Thing.StackSize - cell.Quantity;
					}
					else
					{
						doubleOutcome = cell.Quantity;
					}
					if (doubleOutcome > 0)
					{
						cell.Add(doubleOutcome);
					}
				}
			}

			var eventData = new System.Collections.Generic.Dictionary<string, object>() { { "name", _instance.Name } };
			_analytics.Event("station.boost", eventData);
		}

		public void Step()
		{
			// _lastTime starts at 0. The method does nothing while the view is inactive or within
			// one second of the last refresh.
			if (!_view.gameObject.activeInHierarchy || Time.realtimeSinceStartup - _lastTime <= 1)
			{
				return;
			}
			_view.ShowButtonSpeedUp(!_instance.StorageOutput.Cells[0].IsEmpty() && _advertise.IsVideoReady(), AdvertiseShow.NoInternet());
			// The difference is above 1 here, so the truncated dt is at least 1.
			int dt = (int)(Time.realtimeSinceStartup - _lastTime);
			if (dt > 0)
			{
				// File time counts 100-nanosecond ticks since 1601 UTC, so dividing by ten million
				// gives whole seconds.
				_seconds = DateTime.UtcNow.ToFileTimeUtc() / 10000000;
				_stations.Current.Refresh(_seconds);
				_lastTime = Time.realtimeSinceStartup;
			}

			Refresh();
		}

	}
}
