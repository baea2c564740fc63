/*
 * Drives a sliding purchase popup that offers item packs through two parallel sets of buy buttons,
 * one for Android and one for iOS, plus a close button. A caller picks the platform set with
 * ShowButtonsPack, fills its price labels with SetButtonCosts, fills the reward cells with
 * SetCells and wires clicks with Listen. Each buy button reports its array index, so index i in
 * either set maps to the same pack.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using TextComponentExtensions = DG.Tweening.TextComponentExtensions;

namespace DefaultNamespace.NewYear.Popup
{
    public class NewYearItemPurchaseView: SlidingWindowPrefab
    {
        /// <summary>
        /// Price labels, matched by index to _buttonsAndroid; entries left empty in the inspector
        /// are skipped when prices are written.
        /// </summary>
        [SerializeField] private Text[] _buttonsAndroidCost;
        [SerializeField] private Text[] _buttonsIOSCost;
        [SerializeField] private global::Survival.Widgets.UI.Button.UISimpleButton[] _buttonsAndroid;
        [SerializeField] private global::Survival.Widgets.UI.Button.UISimpleButton[] _buttonsIOS;
        [SerializeField] private global::Survival.Widgets.UI.Button.UISimpleButton _closeButton;
        [SerializeField] private UIUpgradableResultSlot[] _cells;

        public NewYearItemPurchaseView()
        {
            
        }      
        
        public void Listen(Action<int> onButton, Action onClose)
        {
            // Moves the window to the end of its parent's children so it draws above its siblings.
            transform.SetAsLastSibling();
            for (int i = 0; i < _buttonsAndroid.Length; i++)
            {
                // Each button passes its own index i to onButton, so the handler identifies the
                // pack by position rather than by button.
                _buttonsAndroid[i].Listen(onButton, i);    
            }
            for (int i = 0; i < _buttonsIOS.Length; i++)
            {
                _buttonsIOS[i].Listen(onButton, i); 
            }
            
            _closeButton.Listen(onClose);
        }
        
        public override void Unlisten()
        {
            for (int i = 0; i < _buttonsAndroid.Length; i++)
            {
                _buttonsAndroid[i].Unlisten();
            }
            for (int i = 0; i < _buttonsIOS.Length; i++)
            {
                _buttonsIOS[i].Unlisten();
            }
        }
        
        public void SetButtonCosts(string[] cost, bool android)
        {
            // Writes only the labels of the chosen platform: cost[i] goes to label i, and null
            // label slots are skipped.
            if (android)
            {
                for (int i = 0; i < cost.Length; i++)
                {
                    if (_buttonsAndroidCost[i] != null)
                    {
                        _buttonsAndroidCost[i].text = cost[i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < cost.Length; i++)
                {
                    if (_buttonsIOSCost[i] != null)
                    {
                        _buttonsIOSCost[i].text = cost[i];
                    }
                }
            }
            
        }

        public void ShowButtonsPack(bool android)
        {
            for (int i = 0; i < _buttonsAndroid.Length; i++)
            {
                _buttonsAndroid[i].gameObject.SetActive(android);
            }
            for (int i = 0; i < _buttonsIOS.Length; i++)
            {
                _buttonsIOS[i].gameObject.SetActive(!android);
            }
        }

        public void SetCells(List<Ingredient> items)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                // Cells past the item count are hidden; with 4 cells and 2 items, cells 0 and 1
                // are filled and cells 2 and 3 are hidden.
                _cells[i].gameObject.SetActive(i < items.Count);
                if (i < items.Count)
                {
                    _cells[i].Set(items[i].Item, items[i].Amount, false, -1);
                }
            }
        }
    }
}
