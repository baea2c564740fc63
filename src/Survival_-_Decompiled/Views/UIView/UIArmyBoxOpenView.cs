/*
 * Shows the result of opening a box: close and open buttons, a cost-or-video variant on the open
 * button, and a row of prize slots that replace placeholder cells one by one. A controller wires
 * callbacks with ListenWindow and removes them with UnlistenWindow, while the inherited Unlisten
 * override does nothing here. Each AddPrizeForShow hides the next placeholder cell and spawns a
 * slot in its place. ClearPrizes destroys the slots and restores the cells, so the number of
 * prizes and the number of hidden cells stay in step.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using DG.Tweening;
using Things.Models;
using Survival.Widgets.UI.Button;
using Survival01;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Survival.Views.UIView
{
    public class UIArmyBoxOpenView : AbstractWindowPrefab, IPopUp
    {
        #region Close
        /// <summary>
        /// Every button in this array gets the same close callback.
        /// </summary>
        [SerializeField] private UISimpleButton[] _close;
        #endregion

        [Header("Кнопка открыть")] 
        [SerializeField] private UISimpleButton _open;
        [SerializeField] private GameObject _forVideo;
        [SerializeField] private GameObject _forCoins;
        [SerializeField] private Text _textVideoShow;
        [SerializeField] private Text _cost;

        [Header("Ячейки")] 
        [SerializeField] private Image[] _cells;
        [SerializeField] private UIUpgradableResultSlot _prefabItemSlot;
        [SerializeField] private Transform _layout;
        private int _framePause;
        /// <summary>
        /// Created on the first AddPrizeForShow; its count is also the index of the next
        /// placeholder cell to hide.
        /// </summary>
        private List<UIUpgradableResultSlot> _prizes;
        
        public void ListenWindow(Action onClose, Action onOpen)
        {
            foreach (UISimpleButton button in _close)
            {
                button.Listen(onClose);
            }
            _open.Listen(onOpen);
        }

        public void ClearPrizes()
        {
            if (_prizes == null || _prizes.Count == 0) return;

            for (int i = 0; i < _prizes.Count; i++)
            {
                Object.Destroy(_prizes[i].gameObject);
                // Prize i hid cell i, so restoring by the same index undoes AddPrizeForShow.
                _cells[i].gameObject.SetActive(true);
            }
            
            _prizes.Clear();
        }

        public void SetCoinsButton(bool forCoins, int cost = 0)
        {
            // The video and coins variants are mutually exclusive; the cost text is written even
            // in video mode, where it defaults to 0.
            _forVideo.SetActive(!forCoins);
            _forCoins.SetActive(forCoins);
            
            _cost.text = cost.ToString();
            _textVideoShow.gameObject.SetActive(!forCoins);
        }

        public void ShowOpenButton(bool show)
        {
            _open.gameObject.SetActive(show);
        }
        
        public void AddPrizeForShow(Item item, int count)
        {
            if (_prizes == null) _prizes = new List<UIUpgradableResultSlot>();
            // The n-th prize (zero-based) hides cell n, so at most _cells.Length prizes can be
            // added before ClearPrizes.
            _cells[_prizes.Count].gameObject.SetActive(false);
            
            var prize = Object.Instantiate(_prefabItemSlot, _layout, false);
            // Sibling index n puts the slot where the hidden cell sits in the layout; for example,
            // the third prize goes to index 2.
            prize.transform.SetSiblingIndex(_prizes.Count);
            prize.Set(item, count, true);
            _prizes.Add(prize);
            
            // Starts at five times normal size and shrinks to normal over one second with DOTween.
            prize.gameObject.transform.localScale = new Vector3(5f, 5f, 5f);
            prize.gameObject.transform.DOScale(Vector3.one, 1f);
        }

        public void UnlistenWindow()
        {
            foreach (UISimpleButton button in _close)
            {
                button.Unlisten();
            }
            _open.Unlisten();
        }

        public override void Unlisten()
        {
        }
    }
}
