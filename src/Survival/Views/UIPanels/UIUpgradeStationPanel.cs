/*
 * Shows a station upgrade screen with a title, level description, bonuses and ingredient
 * requirements, and binds the back and upgrade buttons. Its static IngredientsText is the shared
 * formatter that the other panels call to list ingredients against a container.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers.Controllers;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIUpgradeStationPanel : AbstractPanel
    {
        [SerializeField] private Text _title;
        [SerializeField] private DescriptionPanel _description;
        [SerializeField] private BonusesPanelLight _bonuses;
        [SerializeField] private Text _ingredients;
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _upgrade;

        public void Listen(Action onBack, Action onUpgrade)
        {
            _back.Listen(onBack);
            _upgrade.Listen(onUpgrade);
        }

        public override void Unlisten()
        {
            _back.Unlisten();
            _upgrade.Unlisten();
        }

        public void Show(string title, string level, string content, string icon, Ingredient[] ingredients, StackContainer container)
        {
            _title.text = title;
            _description.Set(level, icon, content);
            _ingredients.text = IngredientsText(ingredients, container);
        }

        public void ShowBonuses(string levelCurrent, string levelNext, Bonus[] bonuses)
        {
            _bonuses.Set(levelCurrent, levelNext, bonuses);
        }

        public static string IngredientsText(Ingredient[] ingredients, StackContainer container)
        {
            // Each ingredient becomes a line of its thing's Uid, then held/required; for example,
            // 3 held of 5 needed ends in "3/5". An empty array gives an empty string.
            return string.Join("\n", ingredients.Select(i => $"{i.Thing.Uid} {container.Count(i.Thing)}/{i.Amount}"));
        }
    }
}
