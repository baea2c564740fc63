/*
 * Activates time-limited offers from statistics events, persists the active list, shows HUD icons
 * and opens purchase windows. The constructor loads the saved list, rebuilds the buttons and then
 * subscribes to events. OnEvent activates the first configured offer whose StartEvent matches the
 * event name, unless one with that ShopUid is already active. Tick runs every frame, refreshing
 * the buttons and dropping expired EveryEvent offers. Expired Once offers stay in the list and are
 * only hidden by the panel. Buying sets ActivateTime to 0, which makes the remaining time
 * negative, so an EveryEvent offer is removed immediately afterwards.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using DefaultNamespace.ModernShop;
using Statistics.Signals;
using Survival;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using Zenject;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOffersManager : ITickable
    {
        private const string SAVE_KEY = "time.offers.save";

        
        /// <summary>
        /// Wrapper that lets the list be stored as one serialized object.
        /// </summary>
        [System.Serializable]
        private class ActiveOffers
        {
            public List<TimeOffer> Offers;

            public ActiveOffers()
            {
                Offers = new List<TimeOffer>();
            }
        }

        private readonly TimeOffersData _data;
        private readonly TimeOffersGraphics _graphics;
        private readonly TimeOfferIconPanelManager _iconPanelManager;
        private readonly IDataService _dataService;
        private readonly ModernShopManager _modernShop;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly DiContainer _di;

        private ActiveOffers _activeOffers;
        /// <summary>
        /// Reused scratch list of indices, which avoids allocating a new list on each Tick.
        /// </summary>
        private readonly List<int> _forDelete = new List<int>();

        public TimeOffersManager(TimeOffersData data, 
            TimeOffersGraphics graphics,
            StatisticsHappened statisticsChange, 
            TimeOfferIconPanelManager iconPanelManager,
            IDataService dataService,
            ModernShopManager modernShop,
            StatisticsAdd statisticsAdd,
            DiContainer di)
        {
            _data = data;
            _graphics = graphics;
            _iconPanelManager = iconPanelManager;
            _dataService = dataService;
            _modernShop = modernShop;
            _statisticsAdd = statisticsAdd;
            _di = di;

            Load();
            CreateButtons();
            statisticsChange.Listen(OnEvent);
        }

        private void OnEvent(string name, int value)
        {
            var offers = _data.Get();
            // Only the first offer with this StartEvent is considered.
            var offer = offers.Find(x => x.StartEvent == name);

            if (offer == null)
            {
                return;
            }

            // Activity is checked by ShopUid, so repeated events never add a second copy or reset
            // the timer.
            var isSameOffer = _activeOffers.Offers.Find(x => x.ShopUid == offer.ShopUid) != null;
            
            if (!isSameOffer)
            {
                // This writes into the instance returned by the data asset and then stores it in
                // the active list.
                offer.ActivateTime = DateTime.Now.Ticks;
                _iconPanelManager.AddButton(offer, OnButtonClick);
                _activeOffers.Offers.Add(offer);
                Save();
            }
            
            if (offer.Type == TimeOffer.TimeOfferType.EveryEvent || 
                offer.Type == TimeOffer.TimeOfferType.Once && !isSameOffer)
            {
                SetIslandQuestComplete(offer.ShopUid);
            }
            else
            {
                SetIslandQuestComplete(offer.ShopUid);
            }
        }

        private void OpenWindow(TimeOffer offer)
        {
            var graphic = _graphics.Get(offer.ShopUid);
            // The window is parented under the scene's UIHudController without keeping world
            // position.
            var window = UnityEngine.Object.Instantiate(graphic.Window, UnityEngine.Object.FindObjectOfType<Acme.Gui.UIHudController>().transform, false);

            if (window == null)
            {
                UnityEngine.Debug.LogError("а окошка то нету для " + offer.ShopUid);
                return; 
            }
            window.SetOffer(offer);
            window.SetItems(_modernShop.GetRewards(offer.ShopUid));
            window.SetCostOnButton(_modernShop.GetCost(offer.ShopUid));
            // Injection runs after the offer, items and cost are set.
            _di.InjectGameObject(window.gameObject);

            window.Listen(() =>
            {
                CloseWindow(window);
            }, () =>
            {
                CloseWindow(window);
                _modernShop.Buy(offer.ShopUid, () =>
                {
                    EndTimeOffer(offer);
                });
            });
            
            window.Show();
        }

        private void SetIslandQuestComplete(string uid)
        {
            // Only "traveler_set" reports island.arrived with value 1. CloseWindow calls this too,
            // so closing that offer's window also reports it.
            if (uid == "traveler_set")
            {
                _statisticsAdd.Fire("island.arrived", 1);
            }
        }

        private void CloseWindow(TimeOfferWindow window)
        {
            SetIslandQuestComplete(window.Offer.ShopUid);
            window.Unlisten();
            window.Hide();
            UnityEngine.Object.Destroy(window.gameObject);
        }

        private void EndTimeOffer(TimeOffer offer)
        {
            // With ActivateTime 0 the remaining time is Duration minutes minus the current tick
            // count, which is far larger, so the result is negative.
            offer.ActivateTime = 0;
            DeleteOffers(TimeOffer.TimeOfferType.EveryEvent);
            Save();
        }

        private void OnButtonClick(string uid)
        {
            var offer = _activeOffers.Offers.Find(x => x.ShopUid == uid);

            if (offer == null)
            {
                return;
            }
            
            OpenWindow(offer);
        }

        private void Load()
        {
            // Without a save, the method starts from an empty list.
            _activeOffers = _dataService.GetObject(SAVE_KEY, new ActiveOffers());
        }
        
        private void CreateButtons()
        {
            _iconPanelManager.CreateButtons(_activeOffers.Offers, OnButtonClick);
        }

        public void Tick()
        {
            _iconPanelManager.Refresh(_activeOffers.Offers);
            DeleteOffers(TimeOffer.TimeOfferType.EveryEvent);
        }

        public void DeleteAllOffers()
        {
            _activeOffers.Offers.Clear();
            Save();
        }

        private void DeleteOffers(TimeOffer.TimeOfferType type)
        {
            _forDelete.Clear();

            // Indices are collected in ascending order and removed in descending order. For
            // example, with indices 1 and 3, index 3 goes first, so removing 1 does not shift it.
            for (int i = 0; i < _activeOffers.Offers.Count; i++)
            {
                if (_activeOffers.Offers[i].Type == type && _activeOffers.Offers[i].GetRemainingTime() <= 0)
                {
                    _forDelete.Add(i);
                }
            }

            for (int i = _forDelete.Count - 1; i >= 0; i--)
            {
                // The button is removed before the offer because it is looked up by the offer's
                // ShopUid.
                _iconPanelManager.RemoveButton(_activeOffers.Offers[_forDelete[i]]);
                _activeOffers.Offers.RemoveAt(_forDelete[i]);
            }

            // The method saves only when something was removed, not on every Tick.
            if (_forDelete.Count > 0)
            {
                Save();
            }
        }

        private void Save()
        {
            _dataService.SetObject(SAVE_KEY, _activeOffers);
            _dataService.Save();
        }
    }
}
