/*
 * Groups the visible recipes into tabs by recipe type and shows one tab's list in a panel,
 * refreshing it about once a second while the panel is active. The constructor builds the
 * type-to-list map in Order sequence and subscribes to the study-progress and level-unload
 * signals. Listen then wires slot clicks and tab switches. Picking a slot, directly or through
 * FocusOnRecipie, highlights it and after a short delay fires the RecipeSelect signal with that
 * recipe. _type is the current tab key, and every list refresh indexes _recipes with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using InteractableInterface.Signals;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class CraftRecipesStudiedManager : ICrafting, IStepable
    {
        /// <summary>
        /// Tab shown before any switch; _recipes[_type] assumes at least one visible recipe has
        /// this type.
        /// </summary>
        public const string DEFAULT_TABSWITCH = "Raft";

        private readonly UICraftRecipesStudiedPanel _view;
        private readonly RecipeSelect _onSelect;
        private readonly PlayerManager _playerManager;
        private readonly UpdateInterfaceTree _updateInterface;
        private readonly RecipeStudyInProgress _recipeStudyInProgress;
        private readonly UnloadLevel _unloadLevel;

        /// <summary>
        /// Recipe type to that type's recipes, kept in ascending Order because the constructor adds
        /// them already sorted.
        /// </summary>
        private readonly Dictionary<string, List<Recipe>> _recipes = new Dictionary<string, List<Recipe>>();
        private CraftStudiedInfoManager _craftStudiedInfoManager;
        private float _nextTimeRefresh;

        private Save.Models.PlayerJson _player;

        /// <summary>
        /// Selected slot within the current tab, or -1 for none.
        /// </summary>
        private int _index = -1;

        private bool _isStudyInProgress;
        private string _type;

        public CraftRecipesStudiedManager(UICraftRecipesStudiedPanel view, Things.Models.Items items,
            PlayerManager playerManager, UpdateInterfaceTree updateInterface,
            RecipeStudyInProgress recipeStudyInProgress, UnloadLevel unloadLevel, RecipeSelect onSelect)
        {
            _view = view;
            _onSelect = onSelect;
            _playerManager = playerManager;
            _updateInterface = updateInterface;
            _recipeStudyInProgress = recipeStudyInProgress;
            _unloadLevel = unloadLevel;

            // A type gets its tab the first time one of its recipes is met, so tabs exist only for
            // types with a visible recipe.
            foreach (var recipe in items.Recipes.Where(r => r.IsVisible).OrderBy(r => r.Order))
            {
                Add(recipe);
            }

            _player = _playerManager.GetPlayerJson();
            if (string.IsNullOrEmpty(_type))
                _type = DEFAULT_TABSWITCH;
            
            // The player data may not be loaded yet; Listen fetches it again and fills the list
            // then.
            if (_player != null)
                _view.SetRecipes(_recipes[_type], _player);

            // These subscriptions stay in place until OnUnloadLevel removes both.
            _recipeStudyInProgress.Listen(OnStudyInProgress);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public string Uid => "CraftRecipesStudied";

        private void SetSwitchTabsVisible()
        {
            // Hides every tab and then shows only those with recipes.
            _view.HideSwitchGroup();
            foreach (var tab in _recipes.Keys)
            {
                _view.SetSwitchVisible(tab, true);
            }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            SetSwitchTabsVisible();
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Adapts the view's one-argument slot callback to OnSlot with flash left false.
            _view.Listen(index => OnSlot(index), OnSwitch);
            _player = _playerManager.GetPlayerJson();
            _view.SwitchGroup(_type, false);
            _view.SetRecipes(_recipes[_type], _player);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Unknown tab keys are ignored; a real switch clears the selection and asks the interface
        /// to update.
        /// </summary>
        private void OnSwitch(string type)
        {
            if (_recipes.ContainsKey(type) == false)
                return;
            _type = type;
            _view.SwitchGroup(_type);
            _view.SetRecipes(_recipes[_type], _player);
            _view.Deselect();
            _index = -1;
            _updateInterface.Fire();
        }

        private void OnUnloadLevel()
        {
            _recipeStudyInProgress.Unlisten(OnStudyInProgress);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnStudyInProgress(bool cond)
        {
            _isStudyInProgress = cond;
        }

        /// <summary>
        /// A negative index only clears the highlight, which is how FocusOnRecipie deselects when
        /// no recipe matches.
        /// </summary>
        private void OnSlot(int index, bool flash = false)
        {
            _view.Deselect();

            if (index < 0)
                return;

            if (flash) _view.SelectAndFlash(index);
            else _view.Select(index);

            // Takes focus off the info panel's button; the reference stays null until
            // FocusOnRecipie has stored one.
            if (_craftStudiedInfoManager != null) _craftStudiedInfoManager.FocusOnButton(false);

            // The select signal fires 0.1 s later, and the callback reads _type and index when it
            // runs, not when the slot was clicked.
            DG.Tweening.DOVirtual.DelayedCall(0.1f, () =>
            {
                _view.SwitchGroup(_type, false);
                _onSelect.Fire(_recipes[_type][index]);
                _updateInterface.Fire();
            });
        }

        /// <summary>
        /// Example: value.Recipe "Axe" held in tab "Tools" makes CheckType set _type to "Tools",
        /// OnSwitch reloads that list and resets _index, then FindIndex gives the slot. An unknown
        /// uid leaves _type unchanged and gives -1, so OnSlot only deselects. The info manager is
        /// stored after OnSlot runs, so this call's OnSlot still uses the previously stored one.
        /// </summary>
        public void FocusOnRecipie(CraftingStudiedManager.CraftOpenValue value,
            CraftStudiedInfoManager craftStudiedInfoManager)
        {
            if (!string.IsNullOrEmpty(value.TabSwitch))
                OnSwitch(value.TabSwitch);

            if (string.IsNullOrEmpty(value.Recipe))
            {
                _view.Deselect();
                _index = -1;
            }
            else
            {
                CheckType(value.Recipe);
                OnSwitch(_type);
                _index = _recipes[_type].FindIndex(f => f.Uid == value.Recipe);
            }

            OnSlot(_index);
            _craftStudiedInfoManager = craftStudiedInfoManager;
        }

        /// <summary>
        /// Searches all tabs, and the first tab holding the uid wins; no match leaves _type as it
        /// was.
        /// </summary>
        private void CheckType(string value)
        {
            foreach (var recipe in _recipes)
            {
                foreach (var rec in recipe.Value)
                {
                    if (rec.Uid == value)
                    {
                        _type = recipe.Key;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Step is skipped while the panel is not active in the hierarchy.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        private void Add(Recipe recipe)
        {
            if (_recipes.ContainsKey(recipe.Type))
                _recipes[recipe.Type].Add(recipe);
            else
                _recipes.Add(recipe.Type, new List<Recipe> {recipe});
        }

        /// <summary>
        /// Limits refreshes to one per second of game time; the first call refreshes at once
        /// because _nextTimeRefresh starts at zero.
        /// </summary>
        public void Step()
        {
            if (Time.time < _nextTimeRefresh)
                return;
            _view.Refresh(_recipes[_type], _player);
            _nextTimeRefresh = Time.time + 1f;
        }
    }
}
