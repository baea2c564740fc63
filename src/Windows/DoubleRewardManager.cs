/*
 * Shows a drop container's loot and lets the player either take it as it is or watch a rewarded
 * video to double it. Open keeps the container and fills the view with its items to drop. The
 * video button asks the advertising service for a "container" video, and the result decides the
 * grant. Each grant goes out through the add-item signal, one call per filled cell. The window
 * then closes by recording statistics, stepping back, resetting the screen state and destroying
 * the container. Open must come before any button is pressed, since both handlers read the stored
 * container.
 */
using System.Collections.Generic;
using Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace;
using DropContainers01;
using Installers;
using DG.Tweening;
using DropContainers01.Models;
using Containers.Controllers;
using Containers.Models;
using Survival.Drag;
using Survival.Controllers;
using Statistics.Signals;
using Survival.Signals;
using Quests.Signals;
using Construct.Replace.Signals;
using DG.Tweening;
using Dublons.Signals;
using Quests.Signals;
using Things.Models;
using UnityEngine;
using Survival.Views.UIView;
using Survival01;
using Survival.Helpers;
using Acme.Localization.Signals;
using LoadLevelManager.Signals;
using Other;
using Save;
using Survival.Signals;

namespace Survival.Windows
{
    public class DoubleRewardManager : AbstractWindowManager,
                                       IOpen<Container>
    {
        /// <summary>
        /// Holds only the back transition; the windows controller passed in is not kept.
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }

        private readonly UIDoubleRewardView                      _view;
        private readonly StatisticsInc       _statisticsInc;
        private readonly Survival.Helpers.InterstitialController _interstitialController;
        private readonly Transitions                             _transitions;
        private readonly ScreenStateChange                       _stateChange;
        private readonly AnalyticsManager                        _analytics;
        private readonly DropContainerManager                    _containerManager;
        private readonly AdvertiseShow                           _advertise;
        private readonly AddItem                                 _addItem;
        private readonly TestAdvSwitch _advSwitch;

        private Container _container;

        public DoubleRewardManager(UIDoubleRewardView        view,
                               Survival.Helpers.InterstitialController interstitialController,
                               Transitions          transitions,
                               ScreenStateChange    stateChange,
                               DropContainerManager containerManager,
                               AddItem              addItem,
                               AnalyticsManager     analytics,
                               AdvertiseShow        advertise,
                               StatisticsInc        statisticsInc)
            : base(view)
        {
            _view                   = view;
            _statisticsInc          = statisticsInc;
            _interstitialController = interstitialController;
            _transitions            = transitions;
            _stateChange            = stateChange;
            _analytics              = analytics;
            _containerManager       = containerManager;
            _advertise              = advertise;
            _addItem                = addItem;
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnClose);
        }

        public void Open(Container container)
        {
            // Replaces any container kept from an earlier opening.
            _container = container;
            _view.SetInventory(_container.ItemsToDrop);
            _view.Refresh();
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("container", OnComplete, null);
        }

        /// <summary>
        /// Only Success and NoInternet are handled; any other result leaves the window open with
        /// nothing granted, so the player can still close or watch again.
        /// </summary>
        private void OnComplete(Result advertiseResult)
        {
            if (advertiseResult == Result.Success)
            {
                foreach (Cell cell in _container.ItemsToDrop.Cells)
                {
                    if (cell != null && cell.Thing != null)
                    {
                        // Doubled grant per cell; e.g. a cell holding 3 adds 6 of that thing.
                        _addItem.Fire(cell.Thing.Uid.Uid, 2 * cell.Quantity);
                    }
                }

                CloseWindow();

                var data = new Dictionary<string, object>
                {
                    { "name", _container.Name }
                };

                // The boost analytics event is sent only after a successful video, with the
                // container's name.
                _analytics.Event("dropContainer.boost", data);
            }
            else if(advertiseResult == Result.NoInternet)
            {
                // Without internet the loot is granted at the normal amount, the same as when the
                // player closes the window.
                OnClose();
            }
        }

        private void OnClose()
        {
            foreach (Cell cell in _container.ItemsToDrop.Cells)
            {
                if (cell != null && cell.Thing != null)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }
            }

            CloseWindow();
        }

        private void CloseWindow()
        {
            _statisticsInc.Fire($"interface.backpack.exit");
            // The loot counter key includes the container's Uid, so a separate count is kept for
            // each container uid.
            _statisticsInc.Fire($"player.loot.{_container.Uid}");

            _transitions.Back.Fire();
            _stateChange.Fire(ScreenState.None);
            _containerManager.Destroy(_container);
        }

    }
}
