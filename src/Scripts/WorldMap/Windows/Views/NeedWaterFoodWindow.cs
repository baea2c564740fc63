/*
 * Sets the need pop-up's localized texts for water or food and returns the uid of the station the
 * OK button leads to: "RainCatcher" for water, "FishNet" for food.
 */
using Acme.Localization.Components;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Islands.View.Windows.View
{
    public class NeedWaterFoodWindow : UIPopupWindow1Button
    {
        [SerializeField] private TextLocalization _description;
        [SerializeField] private TextLocalization _button;

        public string SetNeedWater()
        {
            var uid = "RainCatcher";
            _description.Set("IslandWindow.Cost", "Water");
            _button.Set(uid, "Name");
            return uid;
        }

        public string SetNeedFood()
        {
            var uid = "FishNet";
            _description.Set("IslandWindow.Cost", "Food");
            // Unlike the water case, the food button text comes from the "IslandWindow.Cost" table
            // rather than from the station's own name.
            _button.Set("IslandWindow.Cost", "Net");
            return uid;
        }
    }
}
