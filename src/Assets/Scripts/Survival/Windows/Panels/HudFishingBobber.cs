/*
 * Shows the fishing bobber and passes its click and catch results to the two public callbacks. A
 * fishing round runs from OnFishing until a click; a swimming signal or Unlisten ends it early.
 * When statistics show fewer than two fish caught, the view plays the first-fishing animation
 * until a click succeeds.
 */
using System;
using Acme.Gui.Signals;
using Acme.Joys;
using Acme.Localization.Controllers;
using Zenject;
using Statistics;
using Survival.Activities;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Spreadsheets.Stepables;
using Acme.Gui.Interfaces;
using Save.Models;
using Survival;
using Acme.Gui.Views;
using LoadLevelManager.Signals;
using Construct;
using Survival.GlobalMap;

namespace Survival.Windows.Panels
{
    public class HudFishingBobber :IHud, IPanel
    {
        private readonly UIFishingBobber _view;
        private readonly Swimming _onSwimming;
        private readonly Fishing _fishing;
        private bool _isFishing;
        private bool _firstFishing;
        private PlayerJson _playerJson;
        public Action<bool> OnClickAction = delegate(bool b) {};
        public Action<bool> OnCatchAction = delegate(bool b) {};
        
        

        public HudFishingBobber(UIFishingBobber view, Swimming onSwimming, StatisticsManager statisticsManager)
        {
            _view = view;
            _onSwimming = onSwimming;
            // The catch count is truncated to int. For example, 1 fish enables the first-fishing
            // animation and 2 does not.
            if ((int) statisticsManager.Get("player.fishCaught") < 2)
                _firstFishing = true;
        }

        public string Uid => "FishingBobber";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnClick, OnCatch);
            // Contains keeps repeated Listen calls from stacking swim handlers, while the view is
            // re-listened on every call.
            if (!_onSwimming.Contains(OnSwimming))
                _onSwimming.Listen(OnSwimming);
        }

        private void OnSwimming(bool isSwim)
        {
            if (isSwim)
                Deactivate();
        }

        public void Deactivate()
        {
            _isFishing = false;
            if(_view == null)
                return;
            _view.Deactivate();
        }

        /// <summary>
        /// Ignored while a round is already active. Otherwise it activates the view with the
        /// first-fishing or the normal animation.
        /// </summary>
        public void OnFishing()
        {
            if (!_isFishing)
            {
                _isFishing = true;
                if (!_firstFishing)
                {
                    _view.Activate();
                    _view.StartAnimate();
                }
                else
                {
                    _view.Activate();
                    _view.FirstFishingAnimate();
                }
            }
        }

        /// <summary>
        /// Acts as a tap on the bobber, and the view reports its result through OnClick.
        /// </summary>
        public void Act()
        {
            _view.OnClick();
        }

        /// <summary>
        /// Every click ends the round. Only a successful one leaves first-fishing mode.
        /// </summary>
        private void OnClick(bool result)
        {
            _isFishing = false;
            OnClickAction.Invoke(result);
            if (result && _firstFishing)
                _firstFishing = false;
        }

        private void OnCatch(bool cond)
        {
            OnCatchAction.Invoke(cond);
        }

        /// <summary>
        /// Deactivates before detaching the view, so an active round does not survive the
        /// unsubscribe.
        /// </summary>
        public void Unlisten()
        {
            Deactivate();
            _view.Unlisten();
            if (_onSwimming.Contains(OnSwimming))
                _onSwimming.Unlisten(OnSwimming);
        }
    }
}
