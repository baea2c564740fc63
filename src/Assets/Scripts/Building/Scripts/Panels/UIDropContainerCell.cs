/*
 * Shows one container cell: the item's icon and background, its quantity in the given colour and a
 * caller-supplied name, and passes the item to the optional description component. Clear hides
 * both images and empties both texts, leaving the count colour and description as last set.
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
    public class UIDropContainerCell : MonoBehaviour
    {
        /// <summary>
        /// Protected so the unknown-cell subclass can fill the same widgets.
        /// </summary>
        [SerializeField] protected Image _icon;
        [SerializeField] protected Image _background;
        [SerializeField] protected ItemObjectFindDescription _description;
        [SerializeField] protected Text _count;
        [SerializeField] protected Text _name;

        public void Set(Containers.Models.Cell cell, string name, Color countColor)
        {
            _icon.enabled = true;
            _icon.SetSprite(cell.Thing.Icon);

            _background.enabled = true;
            _background.SetSprite(cell.Thing.BackgroundIcon);


            _count.text = cell.Quantity.ToString();
            _name.text = name;
            _count.color = countColor;

            // A missing description component only logs an error; the rest of the cell is still
            // filled.
            if (_description != null)
            {
                _description.SetItem(cell.Thing);
            }
            else
            {
                Debug.LogError("[UIDropContainerCell] description is null. Петя, поправь меня!");
            }
        }
        
        public void Clear()
        {
            _icon.enabled = false;
            _background.enabled = false;

            _count.text = string.Empty;
            _name.text = string.Empty;
        }
    }
}
