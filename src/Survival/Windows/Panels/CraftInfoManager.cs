/*
 * Runs the craft info panel. Listen subscribes to recipe selection and the panel's craft button,
 * and each selected recipe is shown with its localized name and description. A craft checks
 * ingredients first, then space for the result, and alerts and stops on either failure. Only after
 * both checks pass does it remove ingredients, queue the recipe, fire a statistics event and
 * redraw. Listen clears the remembered recipe, so crafting does nothing until a recipe is selected
 * again.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class CraftInfoManager : ICrafting
    {
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        private readonly UICraftInfoPanel _view;
        private readonly RecipeSelect _select;
        private readonly StackContainer _container;
        private readonly CraftingQueue _queue;
        private readonly LocalizationManager _localization;
        private readonly StatisticsInc _statisticsInc;
        private readonly Transitions _transitions;

        /// <summary>
        /// Last selected recipe; null until a selection arrives after Listen.
        /// </summary>
        private Recipe _recipe;

        public CraftInfoManager(UICraftInfoPanel view, RecipeSelect select, StackContainer container, CraftingQueue queue,
            LocalizationManager localization, StatisticsInc statisticsInc, Transitions transitions)
        {
            _view = view;
            _select = select;
            _container = container;
            _queue = queue;
            _localization = localization;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
        }

        public string Uid => "CraftInfo";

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
            _view.Listen(OnCraft);
            _select.Listen(SetRecipe);
            _recipe = null;
            _view.ResetRecipe();
        }

        public void Unlisten()
        {
            _view.Unlisten();
            // Unsubscribes the same method that Listen subscribed.
            _select.Unlisten(SetRecipe);
        }

        private void SetRecipe(Recipe recipe)
        {
            _recipe = recipe;
            _view.SetRecipe(_localization.Get(recipe.Uid, "Name"), _localization.Get(recipe.Uid, "Description"), recipe, _container);
        }

        private void OnCraft()
        {
            if (_recipe == null)
            {
                return;
            }

            // Ingredients are checked first, so a player short of both products and space sees
            // only NotEnoughProducts.
            if (_recipe.Ingredients.Any(i => _container.Count(i.Thing) < i.Amount))
            {
                _transitions.Alert.Fire("NotEnoughProducts");
                return;
            }

            // Space is checked before anything is removed, so a failed craft leaves the container
            // untouched.
            if (!_container.IsEnoughSpace(_recipe.Result.Thing, _recipe.Result.Amount))
            {
                _transitions.Alert.Fire("NotEnoughSpace");
                return;
            }

            foreach (var ingredient in _recipe.Ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }

            _queue.Add(_recipe);
            _statisticsInc.Fire("craft.item." + _recipe.Uid);
            // Redrawing with the same recipe updates the view to the reduced container contents.
            SetRecipe(_recipe);
        }
    }
}
