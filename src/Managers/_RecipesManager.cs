/*
 * Shows the visible recipes in a panel, sorted by their Order value, and fires the select signal
 * when the player taps one. The list is built once in the constructor, so later changes to the
 * item set are not picked up. FocusOnRecipie only records an index; the next Listen applies it to
 * the view and clears it.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Observer;
using Observer.Interfaces;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class RecipesManager : ICrafting
    {
        private readonly UIRecipesPanel _view;
        private readonly List<Recipe> _recipes;
        private readonly RecipeSelect _onSelect;
        private readonly ObserverManager _observerManager;
        private readonly IObserverLite<bool> _isCrafting;

        /// <summary>
        /// -1 means no pending focus; FocusOnRecipie sets it and Listen consumes it.
        /// </summary>
        private int _index = -1;

        public RecipesManager(UIRecipesPanel view, Items items, RecipeSelect onSelect, ObserverManager observerManager)
        {
            _onSelect = onSelect;
            _observerManager = observerManager;
            _view = view;
            _recipes = items.Recipes.Where(r => r.IsVisible).OrderBy(r=>r.Order).ToList();
            _isCrafting = _observerManager.GetObserver<bool>("IsCrafting");
        }
        
        public string Uid { get { return "Recipes"; } }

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
            _view.Listen(OnSlot);
            _view.SetRecipes(_recipes);
            _view.Deselect();

            if (_index != -1)
            {
                _view.FocusElement(_index);
                _index = -1;
            }
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnSlot(int index)
        {

            // Taps are ignored while the shared IsCrafting observer is true, so the selection
            // cannot change during a craft.
            if (_isCrafting.Value)
                return;
            
            _view.Select(index);
            _onSelect.Fire(_recipes[index]);
        }

        public void FocusOnRecipie(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                _index = -1;
                return;
            }
            
            // FindIndex yields -1 for an unknown uid, which Listen treats as nothing to focus.
            _index = _recipes.FindIndex(f => f.Uid == value);
        }
    }
}
