/*
 * Bonfire cooking panel built on the station panel. Listen gives the base panel empty collect and
 * video actions and routes the real handlers to the result display, the progress display and the
 * drop zone. Most other methods forward per-slot state, such as timers, items, costs and blinking,
 * to the progress display. SetRecipe and ResetRecipe show or hide the duration and result.
 * UpdateInteractable tags the input cells with ingredient uids, then fires the interface-tree
 * update.
 */
using System;
using Acme.Helpers;
using Acme.Utils;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Item = Things.Models.Item;

namespace Survival.Views.UIPanels
{
    public class UIStationBonfirePanel : UIStationAbstractPanel
    {
        [SerializeField]
        private UIDragContainerDisplay _gridOutput;
        [SerializeField]
        private Text _duration;
        [SerializeField]
        private UIBonfireResultDisplay _resultDisplay;
        [SerializeField]
        private UIBonfireProgressContainerDisplay _progressDisplay;
        [SerializeField]
        private ItemDropZone _dropZone;

        public void Listen(string name, Action<int> onCollect, UIDragItem dragItem, Action onBack, Action onCook, Action<int> onBuy, Action<int> onSpeedUp, Action<int> onFirstBuy, Action onDrag)
        {
            // Empty lambdas satisfy the base wiring, while collecting and video are handled by the
            // displays below.
            Listen(name, () => {}, dragItem, () => {});
            _resultDisplay.Listen(onBack, onCook);
            _progressDisplay.Listen(onBuy, onCollect, onSpeedUp, onFirstBuy);
            _dropZone.Listen(onDrag);
            _progressDisplay.SetDublonIcon(true);
        }

        public override void Unlisten()
        {
            _resultDisplay.Unlisten();
            _progressDisplay.Unlisten();
            _dropZone.Unlisten();
        }

        public override void ContainerRegister()
        {
            // Keeps the base registration, which the "Input" lookups in this class rely on, and
            // adds the output grid as "Output".
            base.ContainerRegister();
            _containers.Add("Output", new Container(_cellInputPrefab, _gridOutput));
        }

        public void ShowHint(int index, string text, string icon)
        {
            _progressDisplay.ShowHint(index, text, icon);
        }
        
        public void SetRecipe(StationRecipe recipe)
        {
            // The duration label and result display stay visible until ResetRecipe hides them.
            _duration.text = GetTime(recipe.Duration);
            _duration.Activate();
            _resultDisplay.Activate();

            _resultDisplay.SetRecipe(recipe);
        }

        private string GetTime(int time)
        {
            return TimeUtil.GetHMSFromSecons(time);
        }

        public void ResetRecipe()
        {
            _duration.Deactivate();
            _resultDisplay.Deactivate();
        }

        public void Refresh()
        {
        }

        public void UpdateInteractable(StationRecipe reciept)
        {
            Container conteiner = GetConteiner("Input");
            
            // i holds the input cell count and j walks every cell, but only cells with a matching
            // consumed ingredient get a new uid. For example, 2 ingredients in 3 cells retag cells
            // 0 and 1 and leave cell 2 with its old uid.
            for (int i = conteiner.Cells.Length, j = 0; j < i; j++)
            {
                UIDragItemCell cell = conteiner.Cells[j];
                IInteractableComponent element = conteiner.Interactable[j];
                if (reciept != null && j < reciept.Consume.Length)
                {
                    Ingredient item = reciept.Consume[j];
                    element.SetComponentUid("Input" + item.Thing.Uid);
                }
            }
            
            // Fires the base class's interface update once, after all uids are set.
            UpdateTree();
        }

        public void UpdateTree()
        {
            _interfaceUpdate.Fire();
        }
        
        /// <summary>
        /// This and the setters after it pass their slot index and values unchanged to the progress
        /// display.
        /// </summary>
        public void SetTimer(int index, int time)
        {
            _progressDisplay.SetTimer(index, time);
        }

        public void ResetItem(int index)
        {
            _progressDisplay.ResetItem(index);
        }

        public void SetItem(int index, Item sprite, int count, string buttonText)
        {
            _progressDisplay.SetItem(index, sprite, count, buttonText);
        }

        public void RefreshSlot(int index, int condition)
        {
            _progressDisplay.SetSlot(index, condition);
        }

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            _progressDisplay.SetCostBuyCells(buyCost, firstBuy);
        }

        public void SetCostSpeedUp(int index, int cost)
        {
            _progressDisplay.SetCostSpeedUp(index, cost);
        }
        
        public void SetBlink(int index, bool cond)
        {
            _progressDisplay.SetBlink(index, cond);
        }

        public void InputStorageInteractableClick()
        {
            Container conteiner = GetConteiner("Input");
            // Expects at least one input cell. The click is sent only when the first cell carries
            // an InteractableComponentStationInput.
            InteractableComponentStationInput inputInteractable = conteiner.Cells[0].GetComponent<InteractableComponentStationInput>();
            if (inputInteractable)
            {
                conteiner.Cells[0].GetComponent<InteractableComponentStationInput>().OnClick();
            }
        }
    }
}
