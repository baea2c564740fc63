/*
 * Fills the food description view for a clicked food object with its localized name and
 * description, the item icon, and effect info from EffectsData. It then passes the view's
 * transform and Draw callback to the object and fires UpdateInterfaceTree.
 */
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using InteractableInterface.Signals;
using Survival.Scales.DataBase;
using Things.Models;
using UnityEngine;

namespace InteractableDescription.Managers
{
    public class FoodDescriptionManager : BaseDescriptionManager
    {
        private readonly DescriptionBase _db;
        private readonly LocalizationManager _localization;
        private readonly Items _itemsDb;
        private readonly EffectsData _effectsData;
        private readonly UpdateInterfaceTree _updateTree;

        public FoodDescriptionManager(DescriptionBase db, LocalizationManager localization, UpdateInterfaceTree updateTree,
            Items itemsDB, EffectsData effectsData)
        {
            _db = db;
            _localization = localization;
            _itemsDb = itemsDB;
            _effectsData = effectsData;
            _updateTree = updateTree;
        }

        public override ObjectDescriptionType Type => ObjectDescriptionType.Food;
        public override DescriptionType TypeDescription => DescriptionType.Food;
        public override void Show(BaseObjectDescription obj, BaseDescription description)
        {
            // Direct cast: the view registered for DescriptionType.Food has to be a
            // FoodDescription, otherwise InvalidCastException is thrown.
            var food = (FoodDescription)description;
            // obj.Name is the single key for localization, EffectsData and the item database.
            var name = _localization.Get(obj.Name, "Name", false);
            var textDescription = _localization.Get(obj.Name, "Description", false);
            var itemInfo = _effectsData.GetWindowView(obj.Name);
            food.Init(name, textDescription, _itemsDb.Get(obj.Name).Icon, (RectTransform)obj.transform, itemInfo, true, null, false);
            
            // The object receives the view's transform and Draw callback only after Init, so the
            // view is filled before the object can use them.
            obj.Init(description.transform, description.Draw);
            _updateTree.Fire();
        }
    }
}
