/*
 * Presents the recipes of one crafting station in a panel and reports the player's pick.
 * SetStation must run before Listen: it stores the station and the recipe to preselect, and it
 * builds the recipe list. For a station named Radar, that list is cut down to one recipe per
 * region the map manager says can still be discovered. Listen subscribes to the reset signal and
 * the view, pushes the list to the view and then clears the stored selection. A slot click selects
 * that slot in the view and fires the select signal with its recipe.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class RecipesUpgradableManager : ICrafting
    {
        private readonly UIRecipesUpgradablePanel _view;
        private readonly StationRecipeSelect _onSelect;
        private readonly StationRecipeReset _recipeReset;
        private readonly GlobalMap.GlobalMapManager _mapManager;

        private StationInstance _station;

        private List<StationRecipe> _recipes;
        private string _selectRecept;
        /// <summary>
        /// Guards Listen and Unlisten, so the reset and view subscriptions are added or removed
        /// only once per pairing.
        /// </summary>
        private bool _isListen;

        public RecipesUpgradableManager(UIRecipesUpgradablePanel view, StationRecipeSelect onSelect, 
            GlobalMap.GlobalMapManager mapManager, StationRecipeReset recipeReset)
        {
            _onSelect = onSelect;
            _view = view;
            _recipeReset = recipeReset;
            _mapManager = mapManager;
        }
        
        public string Uid { get { return "RecipesUpgradable"; } }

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
            if (_isListen) 
                return;

           _recipeReset.Listen(OnReset);
            _view.Listen(OnSlot, OnLowLevel);
            // The pending selection is handed to the view once and then dropped, so a later Listen
            // without a new SetStation shows no preselected recipe.
            _view.SetRecipes(_station, _recipes, _selectRecept);

            _selectRecept = string.Empty;
            _view.Deselect();

            _isListen = true;
        }

        public void Unlisten()
        {
            if (!_isListen) 
                return;

           _recipeReset.Unlisten(OnReset);
            _view.Unlisten();

            _isListen = false;
        }

        private void OnSlot(int index)
        {
            // Drops indexes outside the current list, so a stale view slot cannot fire the select
            // signal.
            if (index < 0 || index >= _recipes.Count)
                return;
            
            _view.Select(index);
            _onSelect.Fire(_recipes[index]);
        }

        private void OnLowLevel(int index)
        {
            _view.ShowText(index);
        }

        private void OnReset()
        {
            _view.Deselect();
        }

        public void SetStation(StationInstance value, string selectRecept)
        {
            _station = value;
            _selectRecept = selectRecept;

            if (value.Name == "Radar")
            {
                _recipes = new List<StationRecipe>();
                foreach (var region in _mapManager.GetAvailableToDiscoverRegions())
                {
                    foreach (var recipe in value.Recipes)
                    {
                        // Compares the second dot-separated part of the first result's item uid
                        // with the region's name; for a uid "a.b" that part is "b". The break
                        // keeps only the first matching recipe per region, and a region with no
                        // match adds nothing.
                        if (recipe.Result[0].Item.Uid.Uid.Split('.')[1] == region.ToString())
                        {
                            _recipes.Add(recipe);
                            break;
                        }
                    }
                }
            }
            else
            {
                _recipes = value.Recipes.ToList();
            }

        }

        public void SelectRecept(string uid)
        {
            var index = _recipes.FindIndex(x => x.Result[0].Item.Uid.Uid == uid);
            if(index < 0)
                return;
            
            OnSlot(index);
        }

        /// <summary>
        /// Unlike the string overload, this only highlights and flashes the slot in the view and
        /// fires no select signal.
        /// </summary>
        public void SelectRecept(int index)
        {
            _view.SelectAndFlash(index);
        }
    }
}
