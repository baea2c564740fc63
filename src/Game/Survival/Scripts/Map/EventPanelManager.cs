/*
 * Controller for EventPanel. Open looks up an event by uid, and Refresh pushes its localized name
 * and description, its data and a travel flag into the view. The view's buttons start the event
 * after a dublon payment, finish it early through a rewarded video, open the reward window, fire
 * the misclick signal or open the bank. As an IStepable, Step refreshes the dublon balance shown
 * in the view, and IsPaused reports paused whenever the view is not active in the hierarchy.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Interfaces;
using Acme.Utils;
using Advertising.Enums;
using Dublons.Signals;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.MapEvents;
using Statistics;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using DefaultNamespace;
using Signal;

namespace Survival.Map
{
    public class EventPanelManager : IPanel, IStepable
    {
        /// <summary>
        /// Window-open signals resolved once from the windows controller. Each one carries the
        /// argument its window's Open takes.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<EventRewardManager, string> EventReward;
            public readonly OpenSignal<ItemFindOnMapPopupManager, Item> Description;
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                EventReward = window.Window<EventRewardManager, string>();
                Bank = window.Window<BankManager, string>();
                Description = window.Window<ItemFindOnMapPopupManager, Item>();
            }
        }

        /// <summary>
        /// Set by Open. Every button handler uses it, so the handlers expect Open to have run
        /// first.
        /// </summary>
        private EventData _active;

        private readonly EventPanel _view;
        private readonly Transitions _transitions;
        private readonly MapEventsManager _events;
        private readonly PlayerManager _player;
        private readonly ILocalization _localization;
        private readonly AnalyticsManager _analyticsManager;
        private readonly MapSignals.Misclick _misclick;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;

        public EventPanelManager
        (
            EventPanel view,
            Transitions transitions,
            MapEventsManager events,
            PlayerManager player,
            ILocalization localization,
            AnalyticsManager analyticsManager,
            MapSignals.Misclick misclick,
            AdvertiseShow advertise,
            DublonSignals dublonSignals)
        {
            _view = view;
            _transitions = transitions;
            _events = events;
            _player = player;
            _localization = localization;
            _analyticsManager = analyticsManager;
            _misclick = misclick;
            _advertise = advertise;
            _dublonSignals = dublonSignals;
        }

        public string Uid => "EventPanel";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnStartEvent, OnGetReward, OnSpeedUp, OnClose, OnBank);
        }


        public void Unlisten()
        {
            _view.Unlisten();
        }

        public void Open(string value)
        {
            _active = _events.GetEvent(value);
            Refresh();
        }

        public void Hide()
        {
            _view.Hide();
        }

        private void OnSpeedUp()
        {
            // "speedup" is the string passed to ShowVideo here. OnShowVideo receives the result.
            _advertise.ShowVideo("speedup", OnShowVideo);
        }

        private void OnShowVideo(Result result)
        {
            // Skipped, failed or any other result that is not Finished leaves the event untouched.
            if (result != Result.Finished)
            {
                return;
            }

            // A NullReferenceException, for example when no event has been opened, is logged
            // instead of being thrown.
            try
            {
                _events.QuickFinishEvent(_active.Uid);
                Refresh();
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e.Message);
            }
        }

        private void OnClose()
        {
            // Closing only fires the misclick signal. MapCameraManager zooms out on it only while
            // its zoom flag is set.
            _misclick.Fire();
        }

        private void OnStartEvent()
        {
            // OnEnoughDublons is passed as the callback that continues the start, with the event's
            // price as the amount.
            _dublonSignals.DublonSubtract.Fire(_active.DublonPrice, OnEnoughDublons, null, "start_explore_old_island");
        }

        private void OnEnoughDublons()
        {
            // The event is started before Refresh so the view moves to its timer state, and the
            // analytics event follows.
            _events.StartEvent(_active.Uid);
            Refresh();
            var parameters = new Dictionary<string, object>
            {
                { "name", _active.Uid }
            };
            _analyticsManager.Event("map.islands.start", parameters);
        }

        private void OnGetReward()
        {
            try
            {
                _transitions.EventReward.Fire(_active.Uid);
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e.Message);
            }
        }

        private void Refresh()
        {
            // Nothing is drawn when no event is open or when the active scene is not "Map".
            if (_active == null || SceneManager.GetActiveScene().name != "Map")
                return;

            _view.SetEvent
            (
                _localization.Get($"{_active.Uid}.Name"),
                _localization.Get($"{_active.Uid}.Description"),
                _events.GetEvent(_active.Uid),
                !_events.IsEventStarted(),
                OpenDescription
            );
        }

        private void OpenDescription(Item item)
        {
            _transitions.Description.Fire(item);
        }

        private void OnBank()
        {
            // The bank window is opened with "Money" as its argument.
            _transitions.Bank.Fire("Money");
        }

        /// <summary>
        /// Step is treated as paused while the panel is not active in the hierarchy.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        public void Step()
        {
            // A new player is shown 0 dublons no matter what the player data holds.
            _view.SetDublon(_player.IsNewPlayer ? 0 : _player.GetPlayerJson().Dublon);
        }
    }
}
