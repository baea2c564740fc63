/*
 * Runs the popup that asks to upgrade a construction. Open shows the current and next icons and
 * the localized construction name, and for each ingredient the needed amount beside how many the
 * container holds. Confirming sends the ingredients to the item-removal signal with a callback;
 * when that callback runs, the caller's own OnEnough action fires and the popup steps back. Cancel
 * only steps back. Open must run before the upgrade button is used, since both handlers read the
 * stored data.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Views.UIView;
using Acme.Gui.Signals;
using Containers.Controllers;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using Things.Models;
using Acme.Localization.Controllers;

namespace Survival.Windows
{
    public class ConstructionUpgradePopupManager
        : AbstractWindowManager,
          IOpen<ConstructionUpgradePopupManager.Data>,
          IPopUp
    {
        private readonly UIConstructionUpgradePopup _view;
        private readonly OnBack _onBack;
        private readonly TryRemoveItems01 _removeItems;
        private readonly StackContainer _container;
        private readonly LocalizationManager _localization;
        private Data _data;

        public ConstructionUpgradePopupManager(UIConstructionUpgradePopup view, TryRemoveItems01 removeItems, StackContainer container, LocalizationManager localization, OnBack onBack)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _removeItems = removeItems;
            _container = container;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnUpgrade, OnCancel);
        }

        public void Open(Data data)
        {
            _data = data;

            // The three lists are parallel, one index per ingredient; e.g. an ingredient needing 5
            // with 2 in the container puts 5 in needs and 2 in counts at the same position.
            List<Item> items = new List<Item>();
            List<int>  needs = new List<int>();
            List<int>  counts = new List<int>();

            foreach(var ingredient in data.Ingredients)
            {
                items.Add(ingredient.Item);
                needs.Add(ingredient.Amount);
                counts.Add(_container.Count(ingredient.Thing));
            }

            string constructionName = _localization.Get(data.Construction, "Name");

            _view.Show(_data.CurrentIcon, _data.NextIcon, items, needs, counts, constructionName);
        }

        private void OnUpgrade()
        {
            // OnEnough is handed to the removal handler as the callback, so the upgrade action and
            // the back step happen only when that handler calls it.
            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = _data.Ingredients,
                OnEnough = OnEnough,
                Placement = "Construction.Upgrade"
            };

            _removeItems.Fire(data);
        }

        private void OnCancel()
        {
            _onBack.Fire();
        }

        private void OnEnough()
        {
            _data.OnEnough();
            _onBack.Fire();
        }

        public class Data
        {
            public Action         OnEnough;
            public string         CurrentIcon;
            public string         NextIcon;
            public string         Construction;
            public Ingredient[]   Ingredients;
        }
    }
}
