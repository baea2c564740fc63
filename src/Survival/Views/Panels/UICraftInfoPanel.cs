/*
 * Shows one recipe's name, description, icon and ingredient counts, and routes the craft button to
 * a caller's callback. SetRecipe fills the fields from the recipe and the container and shows the
 * craft button. ResetRecipe clears the texts and hides the button but leaves the icon unchanged.
 */
using System;
using Acme.Gui.Abstractions;
using Containers.Controllers;
using Other.UISupport;
using Survival.Views.UIPanels;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UICraftInfoPanel : AbstractPanel
    {
        [SerializeField] private Text _name;
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _ingredients;
        [SerializeField] private UISimpleButton _craft;

        public void Listen(Action onCraft)
        {
            _craft.Listen(onCraft);
        }

        public override void Unlisten()
        {
            _craft.Unlisten();
        }

        public void SetRecipe(string name, string description, Recipe recipe, StackContainer container)
        {
            _name.text = name;
            _description.text = description;
            _icon.SetSprite(recipe.Icon);
            // Each ingredient line shows the count held in the container over the amount required,
            // built by the shared formatter.
            _ingredients.text = UIUpgradeStationPanel.IngredientsText(recipe.Ingredients, container);
            _craft.gameObject.SetActive(true);
        }

        public void ResetRecipe()
        {
            _name.text = _description.text = _ingredients.text = string.Empty;
            _craft.gameObject.SetActive(false);
        }
    }
}
