/*
 * Drives the main crafting window with a fixed pair of panels, the recipe list and the craft info,
 * both looked up once by Uid in the constructor. Each Listen attaches both panels to the view
 * again, starts them and attaches the top bar; Unlisten stops the view and both panels. Closing
 * records an exit counter and steps back. Open passes a recipe name to the recipe panel so that
 * recipe gets focus.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Other;
using Save;
using Survival.Interfaces;
using Survival.Views;
using Statistics.Signals;
using Survival.Helpers;
using Survival.Windows.Panels;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Windows
{
    public class CraftingManager : AbstractWindowManager,
                                   IOpen<string>,
                                   IRootWindow
    {
        private readonly UICraftingView                   _view;
        private readonly OnBack                           _onBack;
        private readonly List<ICrafting>                  _panels;
        private readonly AnalyticsManager                 _analitics;
        private readonly ICrafting                        _recipes;
        private readonly ICrafting                        _info;
        private readonly StatisticsInc    _statisticsInc;
        private readonly Survival.Helpers.InterstitialController  _interstitialController;
        private readonly HealthManager                    _healthManager;
        private          DateTime                         _openTime;

        public CraftingManager(UICraftingView view,
                               OnBack onBack,
                               List<ICrafting> panels,
                               AnalyticsManager analitics,
                               StatisticsInc statisticsInc,
                               InterstitialController interstitialController,
                               HealthManager healthManager) : base(view)
        {
            _panels        = panels;
            _analitics     = analitics;
            // Single throws unless exactly one panel carries each Uid, so a missing or duplicated
            // panel fails at construction.
            _recipes       = Find("Recipes");
            _info          = Find("CraftInfo");
            _view          = view;
            _onBack        = onBack;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _healthManager = healthManager;
        }

        public override void Listen()
        {
            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            // Opening time, read again on close to measure how long the window stayed open.
            _openTime = DateTime.Now;
            _view.AttachTop(_healthManager);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
        }

        private void Close()
        {
            string durationSecond = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            _statisticsInc.Fire($"interface.craft.exit");

            _onBack.Fire();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        /// <summary>
        /// Requires the "Recipes" panel to be a RecipesManager, since the result of the cast is
        /// used directly.
        /// </summary>
        public void Open(string value)
        {
            (_recipes as RecipesManager).FocusOnRecipie(value);
        }
    }
}
