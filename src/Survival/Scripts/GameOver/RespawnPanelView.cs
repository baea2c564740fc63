/*
 * Fills one respawn option panel with its food, water and health values, and with the texts about
 * items cleared from the inventory and chest when those labels exist.
 */
using UnityEngine;
using UnityEngine.UI;

#region

#endregion

namespace Survival.GameOver
{
    public class RespawnPanelView : MonoBehaviour
    {
        [SerializeField]
        private Text
            _food,
            _water,
            _clearThingInInventory,
            _clearThingInChest,
            _hp;

        public void Set(int food, int water, string hp, string inventory, string chest)
        {
            _food.text = food.ToString();
            _water.text = water.ToString();
            // The inventory and chest labels are optional and skipped when unassigned. Food, water
            // and health are always written.
            if (_clearThingInInventory != null)
            {
                _clearThingInInventory.text = inventory;
            }
            if (_clearThingInChest != null)
            {
                _clearThingInChest.text = chest;
            }
            _hp.text = hp;
        }
    }
}
