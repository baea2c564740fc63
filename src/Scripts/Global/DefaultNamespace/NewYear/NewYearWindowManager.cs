/*
 * Runs the New Year event window: it shows a countdown and the prices, and sells a skin and a hook
 * for the event currency item. Each purchase hands an IngredientData to TryRemoveItems01 with a
 * success callback. That callback removes the cost from the stack container, marks the purchase in
 * a three-flag record, saves it and hides the bought button. The record is loaded in the
 * constructor and also sets the static NewYearSkin flag that NewYearConstructionChanger reads. The
 * first button only closes this window and opens crafting on the NewYear tab.
 */
using System;
using System.Text;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Garmerix;
using Containers;
using Containers.Controllers;
using Containers.Models;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using Zenject;

namespace DefaultNamespace.NewYear
{
    public class NewYearWindowManager : AbstractWindowManager
    {
        /// <summary>
        /// Open signals used to leave this window: crafting with a tab value, and the info popup
        /// with a section index.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;
            public readonly OpenSignal<InfoPop.NewYearInfoWindowManager, int> InfoWindow;

            public Transitions(WindowsController window)
            {
                Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
                InfoWindow = window.Window<InfoPop.NewYearInfoWindowManager, int>();
            }
        }

        /// <summary>
        /// Purchase flags by button position: index 1 is the skin and index 2 is the hook; the
        /// shown code never sets index 0.
        /// </summary>
        [Serializable]
        private class PurchasedNewYearItems
        {
            public bool[] Items;

            public PurchasedNewYearItems()
            {
                Items = new bool[3];
            }
        }

        private const string SAVE_KEY = "purchased.newyear.items";

        private readonly NewYearWindowView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly NewYearSettings _newYearSettings;
        private readonly TryRemoveItems01 _tryRemoveItems;
        private readonly AddItemGroup _addItemGroup;
        private readonly Items _itemsDb;
        private readonly IDataService _dataService;
        private readonly HudBeltManager _hudBeltManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly StackContainer _container;

        private PurchasedNewYearItems _purchased;
        
        /// <summary>
        /// Static and read by NewYearConstructionChanger in Awake; it is set from the saved record
        /// in Load and again on a successful skin purchase.
        /// </summary>
        public static bool NewYearSkin;
        
        public NewYearWindowManager(
            NewYearWindowView view, 
            OnBack onBack,
            LocalizationManager localization,
            Transitions transitions,
            NewYearSettings newYearSettings,
            TryRemoveItems01 tryRemoveItems,
            AddItemGroup addItemGroup,
            Items itemsDb,
            IDataService dataService,
            StackContainer container,
            HudBeltManager hudBeltManager,
            AnalyticsRaft analyticsRaft) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _transitions = transitions;
            _newYearSettings = newYearSettings;
            _tryRemoveItems = tryRemoveItems;
            _addItemGroup = addItemGroup;
            _itemsDb = itemsDb;
            _dataService = dataService;
            _hudBeltManager = hudBeltManager;
            _analyticsRaft = analyticsRaft;
            _container = container;
            Load();
        }

        /// <summary>
        /// Fixed end of the event; Show counts down to it.
        /// </summary>
        public static DateTime EndDate()
        {
            return new DateTime(2019, 1, 21);
        }

        public override void Show()
        {
            base.Show();
            // The remaining time is split into its days, hours and minutes components, each
            // followed by its localized unit label; for example, 2 days, 5 hours and 30 minutes
            // become "2", "5" and "30" with the translated D, H and M labels, and seconds are
            // dropped.
            var time = EndDate() - DateTime.Now;
            var timeStr = new StringBuilder()
                .Append(time.Days).Append(" ").Append(_localization.Get("Time", "D", false)).Append(" ")
                .Append(time.Hours).Append(" ").Append(_localization.Get("Time", "H", false)).Append(" ")
                .Append(time.Minutes).Append(" ").Append(_localization.Get("Time", "M", false))
                .ToString();
            _view.SetEndCounter(timeStr);
            _view.SetCostButtons(_newYearSettings.CostButton2, _newYearSettings.CostButton3);
            SetPurchasedButtons();
        }

        /// <summary>
        /// Only switches buttons to their purchased state; a false flag leaves its button
        /// unchanged.
        /// </summary>
        private void SetPurchasedButtons()
        {
            for (var i = 0; i < _purchased.Items.Length; i++)
            {
                if (_purchased.Items[i])
                {
                    _view.SetButtonPurchased(i);
                }
            }
        }

        public override void Listen()
        {
            // The order must match the view's button array: button 0 goes to the crafting tab,
            // button 1 buys the skin and button 2 the hook, so purchase flags 1 and 2 line up with
            // buttons 1 and 2.
            _view.Listen(GoOnNewYearTab, BuySkin, BuyHook, Close, OnInfo);
        }

        private void Close()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// Closes this window first, then opens crafting on the NewYear tab with an empty second
        /// value.
        /// </summary>
        private void GoOnNewYearTab()
        {
            Close();
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue("NewYear", string.Empty));
        }

        /// <summary>
        /// Costs CostButton3 units of the event item. The cost is not removed here; it is removed
        /// only in the callback chain that starts in OnSuccessHookPurchased.
        /// </summary>
        private void BuyHook()
        {
            var ingredients = new[]
            {
                new Ingredient
                {
                    Amount = _newYearSettings.CostButton3, 
                    Thing = new ThingType(_newYearSettings.UidItem),
                    Item = _itemsDb.Get(_newYearSettings.UidItem)
                }
            };
            var data = new ItemsPurchaseManager.IngredientData
            {
                OnEnough = () => OnSuccessHookPurchased(ingredients),
                Placement = "buy_newyear_hook",
                Ingredients = ingredients
            };
            _tryRemoveItems.Fire(data);
        }

        /// <summary>
        /// Asks the add-item flow to place one hook in the Belt container. The OnSpaceEnough
        /// callback is the only place where flag 2 is set and the cost removed; it then saves,
        /// refreshes the buttons, puts the hook on the belt and reports analytics.
        /// </summary>
        private void OnSuccessHookPurchased(Ingredient[] ingredients)
        {
            var hook = _itemsDb.Get("ChristmasHook");
            var inventoryObserverData = new InventoryObserver.Data
            {
                ContainerId = "Belt",
                OnSpaceEnough = () =>
                {
                    _purchased.Items[2] = true;
                    RemoveIngredients(ingredients);
                    Save();
                    SetPurchasedButtons();
                    _hudBeltManager.OnBelt(hook);
                    _analyticsRaft.NewYearPurchases(AnalyticsRaft.TypeNewYearPurchases.Hook);
                },
                Placement = "newyear_hook",
                Cells = new Cell[1]
            };
            inventoryObserverData.Cells[0] = new Cell();
            inventoryObserverData.Cells[0].Set(hook, 1, 0);
            _addItemGroup.Fire(inventoryObserverData);
        }

        /// <summary>
        /// Takes each ingredient's amount of its item type out of the stack container.
        /// </summary>
        private void RemoveIngredients(Ingredient[] ingredients)
        {
            foreach (var ingredient in ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
        }

        /// <summary>
        /// Same flow as BuyHook but with CostButton2. The skin needs no inventory space, so its
        /// success callback applies everything at once.
        /// </summary>
        private void BuySkin()
        {
            var ingredients = new[]
            {
                new Ingredient
                {
                    Amount = _newYearSettings.CostButton2, 
                    Thing = new ThingType(_newYearSettings.UidItem),
                    Item = _itemsDb.Get(_newYearSettings.UidItem)
                }
            };
            var data = new ItemsPurchaseManager.IngredientData
            {
                OnEnough = () => OnSuccessSkinPurchased(ingredients),
                Placement = "buy_newyear_garland",
                Ingredients = ingredients
            };
            _tryRemoveItems.Fire(data);
        }

        /// <summary>
        /// Sets the static skin flag immediately; objects whose NewYearConstructionChanger has
        /// already run Awake keep their current look.
        /// </summary>
        private void OnSuccessSkinPurchased(Ingredient[] ingredients)
        {
            NewYearSkin = true;
            _purchased.Items[1] = true;
            RemoveIngredients(ingredients);
            Save();
            SetPurchasedButtons();
            _analyticsRaft.NewYearPurchases(AnalyticsRaft.TypeNewYearPurchases.Skin);
        }

        private void OnInfo(int index)
        {
            _transitions.InfoWindow.Fire(index);
        }

        /// <summary>
        /// A fresh record with all flags false is used when nothing is saved, and the skin flag is
        /// copied to the static field either way.
        /// </summary>
        private void Load()
        {
            _purchased = new PurchasedNewYearItems();
            if (_dataService.Has(SAVE_KEY))
            {
                _purchased = _dataService.GetObject<PurchasedNewYearItems>(SAVE_KEY);
            }

            NewYearSkin = _purchased.Items[1];
        }

        /// <summary>
        /// Writes the record and then asks the data service to save.
        /// </summary>
        private void Save()
        {
            _dataService.SetObject(SAVE_KEY, _purchased);
            _dataService.Save();
        }
    }
}
