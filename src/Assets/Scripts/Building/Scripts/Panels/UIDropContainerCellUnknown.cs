/*
 * Variant of the drop-container cell that shows the fixed "unknown_cell_02" sprite in place of the
 * item's icon, while still showing its background, quantity, name and description.
 */
using Acme.Gui.Panels;
using UnityEngine;
using UnityEngine.UI;
using Containers.Models;
using InteractableDescription.Views;
using Other.UISupport;
using Resources = Survival.Constants.Resources;

namespace DropContainers01.Panels
{
    public class UIDropContainerCellUnknown : UIDropContainerCell
    {
        /// <summary>
        /// Same signature but not an override, so it hides the base Set and runs only when called
        /// through a UIDropContainerCellUnknown reference.
        /// </summary>
        public void Set(Containers.Models.Cell cell, string name, Color countColor)
        {
            _icon.enabled = true;
            _icon.SetSprite("unknown_cell_02");

            _background.enabled = true;
            _background.SetSprite(cell.Thing.BackgroundIcon);

            _count.text = cell.Quantity.ToString();
            _name.text = name;
            _count.color = countColor;

            if (_description != null)
            {
                _description.SetItem(cell.Thing);
            }
            else
            {
                Debug.LogError("[UIDropContainerCell] description is null. Петя, поправь меня!");
            }
        }
    }
}
