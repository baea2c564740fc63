/*
 * Fabric station panel with a single "Output" container. OpenCraftWindow shows the selected
 * recipe's results in that container's cells, one result per cell. Listen maps its arguments onto
 * the base panel's Listen order.
 */
using System;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    public class UIFabricPanel : UIStationAbstractPanel
    {
        public override void ContainerRegister()
        {
            // Built from the input cell prefab and the base class's input grid; no "Input"
            // container is registered here.
            _containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
        }

        public void Listen(string headerLable, Action onCollect, Action onVideo, UIDragItem dragItem)
        {
            Listen(headerLable, onCollect, dragItem, onVideo);
        }

        public override void OpenCraftWindow(StationRecipe reciept)
        {
            Container container = GetConteiner("Output");
            
            for (int i = 0; i < container.Cells.Length; i++)
            {
                UIDragItemCell cell = container.Cells[i];
                
                // Cells past the result count are hidden, and a null recipe hides all of them. For
                // example, 2 results in 4 cells show cells 0 and 1 with icon and amount, and hide
                // cells 2 and 3.
                if (reciept != null && i < reciept.Result.Length)
                {
                    Ingredient item = reciept.Result[i];
                    if (!cell.gameObject.activeSelf)
                    {
                        cell.gameObject.SetActive(true);
                    }
                    cell.SetBackground(item.Item.Icon, item.Amount.ToString());
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }
        }
    }
}
