/*
 * Drives the respawn choice screen shown after the player dies. It fills one button and one
 * description panel for each configured respawn option. When an option is clicked, it charges for,
 * records and saves that respawn before loading the "Game" scene. Show must run before any click,
 * because it loads the player record that every handler changes and saves. Free and video respawns
 * go through Next, which only proceeds inside the "GameOver" scene and hides the window first,
 * while a dublon respawn saves and loads the scene directly; the _noNeedVideoEnd flag keeps a late
 * success callback from calling Next a second time.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Dublons.Signals;
using LoadLevelManager;
using Survival.Controllers;
using Survival.GameOver;
using Survival.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.SceneManagement;
using ScoreItemsForGameOver = DefaultNamespace.Survival.GameOver.ScoreItemsForGameOver;


namespace Survival.Windows
{
    using Signals;
    using Save;
    using Advertising.Enums;
    using Acme.Gui.Signals;
    using DefaultNamespace;
    using Debug = UnityEngine.Debug;

    public class RespawnWindowManager : AbstractWindowManager, IRootWindow
    {
        private readonly RespawnWindowView _view;
        private readonly Transitions _transitions;
        private readonly Survival.Controllers.PlayerManager _playerManager;
        private readonly LevelManager _levelManager;
        private readonly AnalyticsManager _analytics;
        private readonly StatusesSettings _statusesSettings;
        private readonly LocalizationManager _localization;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;
        private readonly IDataService _dataService;

        public RespawnWindowManager(RespawnWindowView view, Transitions transitions, 
            Survival.Controllers.PlayerManager playerManager,
            AdvertiseShow advertise, LevelManager levelManager, IDataService dataService, DublonSignals dublonSignals, AnalyticsManager analytics, StatusesSettings statusesSettings, LocalizationManager localization) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _playerManager = playerManager;
            _levelManager = levelManager;
            _analytics = analytics;
            _statusesSettings = statusesSettings;
            _localization = localization;
            _dublonSignals = dublonSignals;
            _advertise = advertise;
            _dataService = dataService;
        }

        /// <summary>
        /// Player record loaded in Show. OnNewGame, OnEnough and the video callbacks set its
        /// RespawnType and save it, so none of them may run before Show.
        /// </summary>
        private Save.Models.PlayerJson _player;
        private int _deathCount;

        public override void Show()
        {
            // The view is kept inactive while the buttons and panels are filled, and is turned
            // back on just before base.Show.
            _view.gameObject.SetActive(false);
            SwapPanels();
            // Cleared on every Show, so a Next that ran on an earlier visit does not suppress the
            // video callback this time.
            _noNeedVideoEnd = false;
            _player = _playerManager.GetPlayerJson();
            _view.SetPlayerDublon(_player.Dublon);
            // Reset so the saved record only carries a respawn type once a click handler sets one.
            _player.RespawnType = RespawnType.None;

            // Index i into RespawnsSettings is also the button and panel index. OnButtonClick
            // reads the same array with the clicked index, so the view's order and the settings'
            // order must stay aligned.
            for(int i = 0;i<_statusesSettings.RespawnsSettings.Length; i++)
            {
                // The cost stays -1 for any type not handled below, such as Free, while a video
                // option is passed to the view as cost 0.
                int cost = -1;
                switch (_statusesSettings.RespawnsSettings[i].Type)
                {
                    case RespawnType.Dublon:
                        cost = _statusesSettings.RespawnsSettings[i].DublonCost;
                        break;
                    case RespawnType.Video:
                        cost = 0;
                        break;
                }
                _view.SetButton(i, cost);

                var hunger = _statusesSettings.RespawnsSettings[i].Hunger;
                var thirst = _statusesSettings.RespawnsSettings[i].Thirst;
                // Health is a fraction scaled to a percent, so 0.5 becomes "50% " followed by the
                // localized description.
                var health = _statusesSettings.RespawnsSettings[i].Health * 100 + "% " + _localization.Get("GameOver", "Description7");
                string itemsString;
                // The video option shows the InInventory5Cells count, and every other type shows
                // the InInventory count.
                if (_statusesSettings.RespawnsSettings[i].Type == RespawnType.Video)
                {
                    itemsString = _localization.Get("GameOver", "Description6") + " (" + GetItemsForGameOver().InInventory5Cells + _localization.Get("Text", "Pieces") + ")";
                }
                else
                {
                    itemsString = _localization.Get("GameOver", "Description4") + " (" + GetItemsForGameOver().InInventory + _localization.Get("Text", "Pieces") + ")";
                }
                var chestString = _localization.Get("GameOver", "Description5") + " (" + GetItemsForGameOver().InChest + _localization.Get("Text", "Pieces") + ")";
                _view.SetPanel(i, hunger, thirst, health, itemsString, chestString);
            }

            _view.gameObject.SetActive(true);

            base.Show();
        }

        private bool _isSwapped;
        /// <summary>
        /// Swaps panels 1 and 2 only once per manager instance; without the flag, each later Show
        /// would swap them back again.
        /// </summary>
        private void SwapPanels()
        {
            if (_isSwapped)
                return;
            _view.SwapPanelsPosition(1, 2);
            _isSwapped = true;
        }

        public override void Listen()
        {
            _view.Listen(OnButtonClick, OnBank);
        }

        private void OnButtonClick(int index)
        {
            // The saved "days.in.game" entry is deleted on any click, before the chosen path runs
            // and whether or not a later dublon charge succeeds.
            _dataService.Delete("days.in.game");
            var respawnType = _statusesSettings.RespawnsSettings[index].Type;
            switch (respawnType)
            {
                case RespawnType.Free:
                    OnNewGame();
                    break;
                case RespawnType.Dublon:
                    OnDublon(_statusesSettings.RespawnsSettings[index].DublonCost);
                    break;
                case RespawnType.Video:
                    OnVideo();
                    break;
            }
        }

        private void OnNewGame()
        {
            _player.RespawnType = RespawnType.Free;
            SavePlayer();

            var dictionary = new Dictionary<string, object>
                {
                    {"type", "Free"},
                };
            _analytics.Event("player.respawn", dictionary);

            // The tutorial await index is saved as 13 when the tutorial is done and 0 otherwise,
            // before the scene changes.
            var awaitIndex = 0;
            if (Quests.EventQuestStarter.TutorialDone)
                awaitIndex = 13;
            _dataService.SetInt("Tutorial.Await.Index", awaitIndex);
            
            Next();
        }

        private bool _noNeedVideoEnd;
        private void Next()
        {
            // Outside the "GameOver" scene Next does nothing, so the window stays open and its
            // listeners stay attached.
            if (SceneManager.GetActiveScene().name != "GameOver")
                return;
            // Set before hiding so that a video success callback arriving later skips Next.
            _noNeedVideoEnd = true;
            _view.Unlisten();
            Debug.Log("Hide banner in Next");
            _advertise.HideBanner();
            // StartNew loads "Game" only after the hide has completed.
            Hide(StartNew);
        }

        private void StartNew()
        {
            _levelManager.LoadScene("Game");
        }

        private void OnDublon(int cost)
        {
            // On success OnEnough runs; on failure the dublon button is shown as blocked.
            // "resurrection" is passed along with the charge.
            _dublonSignals.DublonSubtract.Fire(cost, OnEnough, () => _view.BlockedButton(ButtonWithCost.CostType.Dublon), "resurrection");
        }

        private void OnEnough()
        {
            // Unlike Next, this path has no scene check and neither unlistens nor hides the
            // window. GoToGame saves the record and loads "Game" at once.
            _view.DisableButton(ButtonWithCost.CostType.Dublon);
            Debug.Log("Hide banner in OnDublon");
            _advertise.HideBanner();
            _player.RespawnType = RespawnType.Dublon;
            var dictionary = new Dictionary<string, object>
                {
                    {"type", "Dublon"},
                };
            _analytics.Event("player.respawn", dictionary);
            GoToGame();
        }

        private void OnDublonByVideo(int cost)
        {
            // The video respawn is settled through the dublon subtract signal, with OnVideo
            // passing a cost of 3. On success the video button is disabled, the record is saved
            // and Next is called unless it already ran. On failure the dublon button, not the
            // video button, is shown as blocked.
            _dublonSignals.DublonSubtract.Fire(cost, () =>
            {
                _view.DisableButton(ButtonWithCost.CostType.Video);
                _player.RespawnType = RespawnType.Video;
                SavePlayer();
                var dictionary = new Dictionary<string, object> {{"type", "Video"},};
                _analytics.Event("player.respawn", dictionary);
                if (!_noNeedVideoEnd)
                {
                    Next();
                }
            }, () => _view.BlockedButton(ButtonWithCost.CostType.Dublon), "resurrection");
        }

        private void OnVideo()
        {
            OnDublonByVideo(3);
        }

        private void WatchVideo()
        {
            OnVideoComplete(Result.Success);
        }
        
        /// <summary>
        /// Returns early if the view is gone. Any non-success result blocks the video button;
        /// success records and saves a video respawn the same way OnDublonByVideo does.
        /// </summary>
        private void OnVideoComplete(Result result)
        {
            if (_view == null)
            {
                return;
            }

            if (Result.Success != result)
            {
                _view.BlockedButton(ButtonWithCost.CostType.Video);
            }
            else
            {
                _view.DisableButton(ButtonWithCost.CostType.Video);
                _player.RespawnType = RespawnType.Video;
                SavePlayer();
                var dictionary = new Dictionary<string, object>
                {
                    {"type", "Video"},
                };
                _analytics.Event("player.respawn", dictionary);
                if (!_noNeedVideoEnd)
                {
                    Next();
                }
            }
        }

        private void SavePlayer()
        {
            // Every respawn path saves through here, so each saved record has IsDie set to true.
            _player.IsDie = true;
            _playerManager.SaveData(_player);
        }

        private void GoToGame()
        {
            SavePlayer();
            _levelManager.LoadScene("Game");
        }

        public ScoreItemsForGameOver.ItemsForGameOver GetItemsForGameOver()
        {
            // Never returns null: when nothing is stored under the key, a new default
            // ItemsForGameOver is returned. Show calls this three times per option and reads the
            // store each time.
            var itemsForGameOver = _dataService.GetObject<ScoreItemsForGameOver.ItemsForGameOver>("saved.items.quantity.for.game.over");
            if (itemsForGameOver == null)
            {
                itemsForGameOver = new ScoreItemsForGameOver.ItemsForGameOver();
            }

            return itemsForGameOver;
        }

        private void OnBank()
        {
            // Opens the bank window with "Money" as its argument.
            _transitions.Bank.Fire("Money");
        }

        /// <summary>
        /// Holds the open signals for the windows this manager leads to, taken from the
        /// WindowsController at construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                Bank = window.Window<BankManager, string>();
            }
        }
    }
}
