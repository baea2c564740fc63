/*
 * Shows a cooking recipe as one input slot and one output slot, and wires the back and cook
 * buttons; Listen and Unlisten forward to both buttons as a pair.
 */
using UnityEngine;
using System;
using Survival.Models;
using Survival.Widgets.UI.Button;

namespace Survival.Widgets
{
    public class UIBonfireResultDisplay : MonoBehaviour
    {
        #region Fields

        [SerializeField] private UIBonfireResultSlot _input;
        [SerializeField] private UIBonfireResultSlot _output;
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _cook;
        #endregion

        #region Public Methods

        public void Listen(Action onBack,Action onCook)
        {
            _back.Listen(onBack);
            _cook.Listen(onCook);
        }
        public void Unlisten()
        {
            _back.Unlisten();
            _cook.Unlisten();
        }

        /// <summary>
        /// Only the first consumed entry and the first resulting entry are shown, so the recipe
        /// needs at least one of each.
        /// </summary>
        public void SetRecipe(StationRecipe recipe)
        {
            _input.Set(recipe.Consume[0].Item, recipe.Consume[0].Amount);
            _output.Set(recipe.Result[0].Item, recipe.Result[0].Amount);
        }

        #endregion
    }
}
