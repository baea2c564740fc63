/*
 * Shows how long until the free-dublon offer returns, using the end time in ticks that the shop
 * stores under "EndTimer.FreeDublons". While time remains, the timer is shown and the button
 * hidden; once it has passed, the button returns with a localized free label.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Acme.Localization.Interfaces;
using Acme.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopTimerCellView : ModernShopBaseCellView
    {
        [SerializeField] private UIUpgradableResultSlot _slot;
        [SerializeField] private Text _timer;
        
        [Inject] private IDataService _dataService;
        [Inject] private ILocalization _localization;

        protected override void Set(Data data)
        {
            // Only the first item and its quantity reach the result slot.
            _slot.Set(data.Items[0], data.Quantity[0], false, -1);
        }
        private float _updateTime = 0f;
        private void Update()
        {

            // Checks about twice a second. _updateTime starts at 0, so the first frame always
            // checks, and each check moves it 0.5 s ahead.
            if (_updateTime - Time.time < 0f)
            {
                long ticks = _dataService.GetLong("EndTimer.FreeDublons");
                // A negative value means the stored end time has already passed.
                long timerValue = ticks - DateTime.Now.Ticks;
                if (timerValue < 0)
                {
                    GameObjectHelpers.Deactivate(_timer);
                    GameObjectHelpers.Activate(_button);
                    _price.text = _localization.Get("Bank.Iap.Free").ToUpper();
                }
                else
                {
                    GameObjectHelpers.Activate(_timer);
                    GameObjectHelpers.Deactivate(_button);
                    string strTimer = timerValue.GetHMSFromSecons();
                    _timer.text = strTimer;
                }

                _updateTime = Time.time + 0.5f;
            }
        }
    }
}
