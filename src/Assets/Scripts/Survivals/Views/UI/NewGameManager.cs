/*
 * A confirmation popup for starting a new game. Listen fills it with the localized attention title
 * and new-game text and styles its buttons. In sandbox mode, confirming only clears the builder
 * and loads the "Game" scene. Otherwise, confirming marks the player data as dead with a NewGame
 * respawn, clears buildings, quests, time offers, stored data, characteristics and effects, saves,
 * resets the tutorial index and loads "Game".
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Controllers;
using Survival.Windows.Panels;
using DefaultNamespace;
using DefaultNamespace.TimeOffers;
using UnityEngine;
using Acme.Cloud.DataService.Interfaces;
using Garmerix;
using Containers.Controllers;
using Quests;
using Save;
using Statistics;
using Survival.Controllers;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Things.Models;
using View.DataService.Signals;
using Zenject;
using Random = UnityEngine.Random;

using Other;

namespace Survival.Windows
{
	
    public class NewGameManager : AbstractWindowManager
    {
        private readonly Survival.Views.UIView.YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsRaft _analytics;
        private readonly IDataService _dataService;
        private readonly Builder _builder;
        private readonly QuestsNewManager _questNewManager;
        private readonly StartIngridients _startIngridients;
        private readonly Loading _loading;
        private readonly StackContainer _stackContainer;
        private readonly StatisticsManager _statisticsManager;
        private readonly EventQuestStarter _eventQuestStarter;
        private readonly QuestManager _questManager;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly EffectsManager _effectsManager;
        private readonly TimeOffersManager _timeOffersManager;
        /// <summary>
        /// A static value that stays at -1 unless a new game starts with more dublons than the
        /// starting amount. Nothing here resets it.
        /// </summary>
        public static int Money = -1;

        public NewGameManager(Survival.Views.UIView.YesNoPopup view, OnBack onBack, LocalizationManager localization, PlayerManager playerManager, 
            AnalyticsRaft analytics, IDataService dataService, Builder builder, 
            QuestsNewManager questNewManager, StartIngridients startIngridients, 
            Loading loading, EventQuestStarter eventQuestStarter, 
            QuestManager questManager, StackContainer stackContainer, StatisticsManager statisticsManager, ICharacteristicManager characteristicsManager, EffectsManager effectsManager, TimeOffersManager timeOffersManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _playerManager = playerManager;
            _analytics = analytics;
            _dataService = dataService;
            _builder = builder;
            _questNewManager = questNewManager;
            _loading = loading;
            _stackContainer = stackContainer;
            _statisticsManager = statisticsManager;
            _startIngridients = startIngridients;
            _eventQuestStarter = eventQuestStarter;
            _questManager = questManager;
            _characteristicsManager = characteristicsManager;
            _effectsManager = effectsManager;
            _timeOffersManager = timeOffersManager;
        }

        public override void Listen()
        {
            string title = _localization.Get("Popups.Alert.Attention");
            string description = _localization.Get("Popups.NewGame");
            
            _view.Listen(OnNewGame, OnClose);
            // Refresh takes the description first and the title second.
            _view.Refresh(description, title);
            _view.SetGrayButtons(true);
            _view.SetNoGreen(true);
        }

        private void OnNewGame()
        {
            // The sandbox path skips all player data, quest and storage resets.
            if (SaveGameManager.SandboxEnabled)
            {
                _builder.Clear();
                _loading.LoadScene("Game");
                return;
            }
            // The fields are changed on the object returned by GetPlayerJson before anything is
            // cleared. _playerManager.Save runs later, after the data service has been cleared.
            var data = _playerManager.GetPlayerJson();
            data.RespawnType = RespawnType.NewGame;
            data.IsDie = true;
            data.SavedItems = new List<Ingredient>();
            data.Level = 0;

            // Selecting the hook happens before the builder and stored data are cleared.
            SelectHook();
            
            _timeOffersManager.DeleteAllOffers();

            _analytics.PlayerRespawn(RespawnType.NewGame);

            _analytics.DeleteIslands();
            _builder.Clear();
            _questManager.Clear();
            _questNewManager.Clear();
            _eventQuestStarter.Clear();
            // Resets the static superbox flag to null as part of the quest reset.
            QuestManager.IsNowSuperboxQuestActive = null;
            // For example, with StartDublons 10, a balance of 25 sets Money to 25, while a balance
            // of 5 leaves it unchanged.
            if (data.Dublon > _startIngridients.StartDublons)
            {
                Money = data.Dublon;
            }
            
            // The data service is cleared before characteristics, effects and the player are reset
            // and saved. The tutorial index is set to 0 after the clear so that it lands in the
            // fresh store before the final save.
            _dataService.Clear();
            _characteristicsManager.New();
            _effectsManager.ClearAll();
            _playerManager.Save();
            _dataService.SetInt(TutorialManager.AWAIT_INDEX, 0);
            _dataService.Save();
            _loading.LoadScene("Game");
        }

        /// <summary>
        /// Catches any exception from selecting the hook and only logs an error, so the new-game
        /// sequence goes on without a hook.
        /// </summary>
        private void SelectHook()
        {
            try
            {
                _stackContainer.Select(new ThingType("Hook"));
            }
            catch (Exception ex)
            {
                Debug.LogError("Крюка нету..");
            }
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
