/*
 * Drives the crafting window for studied recipes. The recipe and info panels are found by Uid and
 * attached to the view only once, in the constructor. Open only stores the requested tab and
 * recipe. Listen starts the panels and applies the focus by passing the stored value and the info
 * panel to the recipe panel. Closing records an exit counter, resets any pending replace through
 * the replace signals and steps back.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Save;
using Survival.Interfaces;
using Survival.Views;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Construct.Replace.Signals;
using Statistics.Signals;
using Survival.Windows.Panels;

using System.Linq;
using Quests;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Windows
{
    public class CraftingStudiedManager : AbstractWindowManager,
                                          IOpen<CraftingStudiedManager.CraftOpenValue>,
                                          IRootWindow
    {
        /// <summary>
        /// Target of an opening: a tab to switch to and the recipe to focus.
        /// </summary>
        public class CraftOpenValue
        {
            public String TabSwitch;
            public String Recipe;

            /// <summary>
            /// The one-argument form leaves TabSwitch as an empty string.
            /// </summary>
            public CraftOpenValue(String recipe)
            {
                TabSwitch = string.Empty;
                Recipe = recipe;
            }

            public CraftOpenValue(String tabSwitch, String recipe)
            {
                TabSwitch = tabSwitch;
                Recipe = recipe;
            }
        }

        private readonly UICraftingView _view;
        private readonly OnBack _onBack;
        private readonly List<ICrafting> _panels;
        private readonly ICrafting _recipes;
        private readonly ICrafting _info;
        private readonly StatisticsInc _statisticsInc;
        private CraftOpenValue _openUid;
        private readonly HealthManager _healthManager;
        private readonly ReplaceSignals _replaceSignals;

        public CraftingStudiedManager(UICraftingView view,
                                      OnBack onBack,
                                      List<ICrafting> panels,
                                      StatisticsInc statisticsInc,
                                      ReplaceSignals replaceSignals,
                                      HealthManager healthManager)
            : base(view)
        {
            _view = view;
            _panels = panels;
            _view = view;
            _onBack = onBack;
            _statisticsInc = statisticsInc;
            _healthManager = healthManager;
            _replaceSignals = replaceSignals;


            // Single throws unless exactly one panel has each Uid.
            _recipes = Find("CraftRecipesStudied");
            _info = Find("CraftStudiedInfo");

            _view.AttachRecipes(_recipes);
            _view.AttachInfo(_info);
        }

        /// <summary>
        /// Focusing happens here, so Open must come before the window starts listening; until the
        /// first Open the stored value is null.
        /// </summary>
        public override void Listen()
        {
            _view.Listen(Close);
            _info.Listen();
            _recipes.Listen();
            _view.AttachTop(_healthManager);
            (_recipes as CraftRecipesStudiedManager)?.FocusOnRecipie(_openUid, _info as CraftStudiedInfoManager);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _recipes.Unlisten();
            _info.Unlisten();
        }

        public void Open(CraftOpenValue value)
        {
            // The value is kept across openings, so a later Listen without a new Open focuses the
            // same target again.
            _openUid = value;
        }

        private void Close()
        {
            _statisticsInc.Fire($"interface.craftstudied.exit");
            _replaceSignals.ResetReplace.Fire();
            _onBack.Fire();
        }

        private ICrafting Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }
    }
}
