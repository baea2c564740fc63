/*
 * Shows a shop cell for a timed box as either its "active" content or a countdown, chosen by
 * comparing a stored end time with the current clock. Set reads the cell data, loads the end time
 * from the data service and refreshes once. Update then re-checks every frame unless the cell is
 * marked always open. The static NeedRefresh flag lets other code ask cells to reload the stored
 * end time.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Utils;
using DefaultNamespace.ModernShop;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ModernShop.Cells
{
    public class ModerShopSuperBoxCellView : ModernShopBaseCellView
    {
        public const string SAVE_TIMER_SUPERBOX = "save.timer.superbox";
        /// <summary>
        /// Shared by all instances and cleared by GetEndTime.
        /// </summary>
        [HideInInspector]
        public static bool NeedRefresh;
        [SerializeField]
        private GameObject     _timerButton;
        [SerializeField]
        private Text           _timer;
        [SerializeField]
        private Image          _icon;
        [SerializeField]
        private GameObject     _activeData;
        [SerializeField]
        private GameObject     _timerData;
        
        [Inject] private       IDataService _dataService;
        /// <summary>
        /// End moment in DateTime ticks, read from storage under SAVE_TIMER_SUPERBOX; 0 when
        /// nothing is stored, which makes the cell show as active.
        /// </summary>
        private                long         _endTime;
        private                bool         _isAlwaysOpen;

        protected override void Set(Data data)
        {
            _isAlwaysOpen = data.IsAlwaysOpen;

            if (_icon != null)
                _icon.SetSprite(data.Icon);
            
            GetEndTime();
            RefreshButtons();
            // Runs after RefreshButtons so an always-open cell overrides whatever the timer chose
            // and shows the active content.
            if (_isAlwaysOpen)
            {
                _activeData.SetActive(true);
                _timerData.SetActive(false);
            }
        }

        private void Update()
        {
            if (_isAlwaysOpen) return;
            
            RefreshButtons();
            if (NeedRefresh)
                GetEndTime();
        }

        private void RefreshButtons()
        {
            var delta = _endTime - DateTime.Now.Ticks;
            _activeData.SetActive(delta <= 0);
            _timerData.SetActive(delta > 0);

            if (delta > 0)
                _timer.text = TimeUtil.GetHMSFromSecons(delta);
        }
        
        private void GetEndTime()
        {
            _endTime = _dataService.GetLong(SAVE_TIMER_SUPERBOX, 0);

            NeedRefresh = false;
        }
    }
}
