/*
 * Window that shows the prizes of a main box and an open button whose look depends on how opening
 * is paid for. Prize slots are created from a prefab under a layout with AddPrizeForShow, removed
 * one at a time with RemovePrize, or removed all at once with ClearPrizes. Button callbacks are
 * attached through ListenWindow and released through UnlistenWindow, while the Unlisten override
 * does nothing.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Survival.Views.UIView
{
    public class UIMainBoxOpenView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _close;

        [Header("Кнопка открыть")] 
        [SerializeField] private UISimpleButton _open;
        [SerializeField] private GameObject _forVideo;
        [SerializeField] private GameObject _forCoins;
        [SerializeField] private GameObject _forFree;
        [SerializeField] private Text _textVideoShow;
        [SerializeField] private Text _textBoxRenew;
        [SerializeField] private Text _cost;
        
        [Header("Ячейки")]
        [SerializeField] private UIUpgradableResultSlot _prefabItemSlot;
        [SerializeField] private Transform _layout;

        private int _framePause;
        /// <summary>
        /// Created lazily on the first AddPrizeForShow, so it stays null until a prize is added.
        /// </summary>
        private List<UIUpgradableResultSlot> _prizes;
        
        public void ListenWindow(Action onClose, Action onOpen)
        {
            foreach (var button in _close)
            {
                button.Listen(onClose);
            }
            
            _open.Listen(onOpen);
        }

        public void ClearPrizes()
        {
            if (_prizes == null || _prizes.Count == 0)
            {
               return;
            }
            
            for (var i = 0; i < _prizes.Count; i++)
            {
                // Destroy is deferred until after the current update, so the slot objects still
                // exist while this loop runs.
                Object.Destroy(_prizes[i].gameObject);
            }
            
            _prizes.Clear();
        }

        public void SetCoinsButton(bool forCoins, int cost = 0)
        {
            // A cost of -1 means a free open: only the free part and the renew text show, and
            // forCoins is ignored.
            if (cost == -1)
            {
                _forFree.SetActive(true);
                _forVideo.SetActive(false);
                _forCoins.SetActive(false);

                _textVideoShow.gameObject.SetActive(false);
                _textBoxRenew.gameObject.SetActive(true);
                return;
            }

            _forFree.SetActive(false);
            // Otherwise forCoins chooses between the coins and video parts, and the cost text is
            // written in both cases, e.g. forCoins false with the default cost shows the video
            // part and sets the text to 0.
            _forVideo.SetActive(!forCoins);
            _forCoins.SetActive(forCoins);

            _cost.text = cost.ToString();
            
            _textBoxRenew.gameObject.SetActive(false);
            _textVideoShow.gameObject.SetActive(!forCoins);
        }
        
        public void ShowOpenButton(bool show)
        {
            _open.gameObject.SetActive(show);
        }

        public void AddPrizeForShow(Item item, int count)
        {
            if (_prizes == null)
            {
                _prizes = new List<UIUpgradableResultSlot>();
            }
            
            var container = Object.Instantiate(_prefabItemSlot, _layout, false);
            // Places the new slot right after the prizes already listed, e.g. at index 2 when two
            // exist, keeping list order and layout order matched.
            container.transform.SetSiblingIndex(_prizes.Count);
            container.Set(item, count, true, -1);
            _prizes.Add(container);
        }

        public void RemovePrize(int index)
        {
            // The index must be within the current list; later prizes shift down by one.
            Object.Destroy(_prizes[index].gameObject);
            _prizes.RemoveAt(index);
        }

        public void UnlistenWindow()
        {
            foreach (var button in _close)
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
