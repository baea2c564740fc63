/*
 * Drives the upgradable crafting window for a station. A shared recipe panel is paired with an
 * info panel chosen by station uid, and the recipe that a quest step wants built is remembered so
 * it can be highlighted. Open swaps in the station's info panel, passes the current station and
 * the highlighted recipe to the recipe panel, and stores the recipe to select. Listen then starts
 * both panels and selects that recipe, and Unlisten stops them and clears it. Open must come
 * before the first Listen, because the info panel is unset until then.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace.Survival.StopTraining;
using Quests;
using Quests.Signals;
using Save;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Views;
using Statistics.Signals;
using Survival.Helpers;
using Survival.Windows.Panels;
using System.Collections.Generic;
using System.Linq;
using Construct.Replace.Signals;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Windows
{
    public class CraftUpgradableManager : AbstractWindowManager,
                                          IRootWindow,
                                          IOpen<CraftUpgradableManager.Data>
    {
        /// <summary>
        /// Window input: StationUid picks the info panel by its Uid, and Recept is the recipe
        /// selected when the window starts listening.
        /// </summary>
        public class Data
        {
            public string StationUid;
            public string Recept;
        }

        private readonly UICraftUpgradableView _view;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _panels;
        private readonly AnalyticsManager _analitics;
        private readonly ICrafting _recipes;
        private readonly StatisticsInc _statisticsInc;
        private readonly Survival.Helpers.InterstitialController _interstitialController;
        private readonly HealthManager _healthManager;
        private readonly QuestSignals _questStart;
        private readonly QuestsDatabase _quests;
        
        private DateTime _openTime;
        private ICrafting _info;
        /// <summary>
        /// Recipe named by the current BuildInStation quest step, or empty when no highlight
        /// applies.
        /// </summary>
        private string _flashingRecept;
        private string _recept;
        private readonly StopTrainingManager _stopTrainingManager;
        private readonly StationManager _stationManager;

        public CraftUpgradableManager(UICraftUpgradableView view,
                               OnBack onBack,
                               List<ICrafting> panels,
                               AnalyticsManager analitics,
                               StatisticsInc statisticsInc,
                               InterstitialController interstitialController,
                               StationManager stationManager,
                               HealthManager healthManager, 
                               QuestSignals questStart,
                               QuestsDatabase quests, 
                               StopTrainingManager stopTrainingManager) : base(view)
        {
            _panels = panels;
            _analitics = analitics;
            // Single throws unless exactly one panel has this Uid, so the panel list must hold
            // exactly one panel named RecipesUpgradable.
            _recipes = Find("RecipesUpgradable");
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _healthManager = healthManager;
            _questStart = questStart;
            _quests = quests;
            _stopTrainingManager = stopTrainingManager;
            _stationManager = stationManager;

            // Subscribed at construction, so the highlight follows quest progress even while the
            // window is closed.
            _questStart.QuestStepStart.Listen(OnQuestStart);
        }

        public override void Listen()
        {
            _view.AttachTop(_healthManager);
            _view.Listen(Close);
            // The recipe panel is cast with as, so selection is skipped for any panel that is not
            // a RecipesUpgradableManager.
            _info.Listen();
            _recipes.Listen();
            _openTime = DateTime.Now;
            (_recipes as RecipesUpgradableManager)?.SelectRecept(_recept);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
            _recept = string.Empty;
        }

        private void Close()
        {
            _statisticsInc.Fire($"interface.craftupgradable.exit");

            _onBack.Fire();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        private void OnQuestStart(string questName, int step)
        {
            // выключить подсветку, когда файтинг закончился
            if (_stopTrainingManager.IsStop)
            {
                _flashingRecept = string.Empty;
                return;
            }

            var quest = _quests.Get(questName);

            // A quest that is missing, a step out of range or a step that is not BuildInStation
            // clears the highlight.
            if (quest == null || step >= quest.QuestTypes.Count || 
                quest.QuestTypes[step].Type != Quest.Type.BuildInStation)
            {
                _flashingRecept = string.Empty;
                return;
            }

            // The parameter is split on commas and its second field is the recipe; e.g. a
            // parameter "A,B" highlights "B", while one with no comma clears the highlight.
            var data = quest.QuestTypes[step].Parameter.Split(',');
            
            if (data.Length < 2)
            {
                _flashingRecept = string.Empty;
                return;
            }

            _flashingRecept = data[1];
        }

        public void Open(Data data)
        {
            if (_info != null)
            {
                // The previous station's info panel is detached before the new one is looked up
                // and attached.
                _info.Detach();
            }

            _info = Find(data.StationUid);
            (_recipes as RecipesUpgradableManager)?.SetStation(_stationManager.Current, _flashingRecept);
            _recept = data.Recept;

            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
        }
    }
}
