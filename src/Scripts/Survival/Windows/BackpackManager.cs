/*
 * Manages the backpack screen as two panels. A fixed inventory panel is found by uid
 * DragInventoryExtendable and taken out of the panel list in the constructor, and a secondary
 * panel is picked by uid in Open. Open must run before Listen, because Listen subscribes the
 * active panel. Closing fires panel-specific signals, resets screen state, records statistics,
 * goes back and asks for an interstitial. A low-status signal arms a hook that resets inventory
 * blinking on the next back, and OnClose removes that hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Savium;
using Savium.Save;
using Survival.GlobalMap;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views;
using Survival.Widgets;
using Statistics.Signals;
using Survival.Windows.Panels;
using Boxes;
using DropContainers01.Resource;
using DropContainers01;
using UnityEngine;

namespace Survival.Windows
{
    public class BackpackManager : AbstractWindowManager, IOpen<string>, IRootWindow
    {
        private readonly UIBackpackView _view;
        private readonly Transitions _transitions;
        /// <summary>
        /// Candidate secondary panels; because the inventory panel is removed, Open cannot select
        /// it.
        /// </summary>
        private readonly List<IBackpack> _panels;
        private readonly ScreenStateChange _stateChange;
        private readonly AnalyticsManager _analitics;
        private readonly BackpackClose _backpackClose;
        private readonly StatisticsInc _statisticsInc;
        private readonly UIDragItem _dragItem;
        private readonly IBackpack _inventory;
        private readonly HealthManager _health;
        private readonly DragInventoryManagerExtendable _inventoryManager;
        private readonly LowStatusSignal _lowStatus;
        private readonly InterstitialController _interstitialController;
        private readonly DropContainers01.DropContainerManager _containerManager;
        /// <summary>
        /// True while ResetBlink is subscribed to Back, so OnClose knows to unsubscribe it.
        /// </summary>
        private bool _bool;

        private IBackpack _active;
        private DateTime _openTime;
        private string _panel;

        public BackpackManager(UIBackpackView view, Transitions transitions, List<IBackpack> panels,
            ScreenStateChange stateChange, AnalyticsManager analitics, BackpackClose backpackClose, UIDragItem dragItem,
            StatisticsInc statisticsInc, DragInventoryManagerExtendable inventoryManager,
            LowStatusSignal lowStatus, InterstitialController interstitialController, HealthManager health) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _panels = panels;
            _stateChange = stateChange;
            _analitics = analitics;
            _backpackClose = backpackClose;
            _statisticsInc = statisticsInc;
            _inventoryManager = inventoryManager;
            _lowStatus = lowStatus;
            _interstitialController = interstitialController;
            _health = health;

            dragItem.gameObject.SetActive(true);

            _inventory = Find("DragInventoryExtendable");
            _panels.Remove(_inventory);
        }

        /// <summary>
        /// Detaches the previous secondary panel, attaches the inventory as main and attaches the
        /// newly found panel as secondary.
        /// </summary>
        public void Open(string panel)
        {
            if (_active != null)
            {
                _active.Detach();
            }

            _panel = panel;
            _view.AttachMain(_inventory);
            _active = Find(panel);
            _view.AttachSecondary(_active);
        }

        /// <summary>
        /// Single requires exactly one panel with the uid; no match or duplicates throw
        /// InvalidOperationException.
        /// </summary>
        private IBackpack Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        public override void Listen()
        {
            // Health goes into the top slot before the view, both panels and the low-status signal
            // are listened.
            _view.AttachTop(_health);

            try
            {
                _openTime = DateTime.Now;
                _view.Listen(OnClose);
                _active.Listen();
                _inventory.Listen();
                _lowStatus.Listen(SomeMethod);
            }
            catch (InvalidProgramException exception)
            {
                Debug.LogError("Error in [BackpackManager.Listen]");
                Debug.LogError(exception.Message);
            }
        }

        public override void Unlisten()
        {
            try
            {
                _view.Unlisten();
                _active.Unlisten();
                _inventory.Unlisten();
                _lowStatus.Unlisten(SomeMethod);
            }
            catch (Exception)
            {
                Debug.LogError("Error in [BackpackManager.Unlisten]");
            }
        }

        /// <summary>
        /// Subscribes the blink reset to the next back transition and flags it for removal in
        /// OnClose.
        /// </summary>
        private void SomeMethod(bool cond, string statusUid)
        {
            _transitions.Back.Listen(_inventoryManager.ResetBlink);
            _bool = true;
        }

        private void OnClose()
        {
            // Info panels fire nothing extra. Drop containers record a statistic without the close
            // signal, the bonfire resets availability before the close signal, and every other
            // panel fires only the close signal.
            switch (_panel)
            {
                case "InventoryInfo":
                case "InventoryInfoNEW":
                    break;
                case "DropContainer":
                case "DropContainerClosed":
                    _statisticsInc.Fire("dropcontainers.get");
                    break;
                case "StationBonfire":
                    _inventoryManager.ResetAvailable();
                    _backpackClose.Fire();
                    break;
                default:
                    _backpackClose.Fire();
                    break;
            }

            _stateChange.Fire(ScreenState.None);
            _statisticsInc.Fire("interface.backpack.exit");
            _transitions.Back.Fire();

            // Unsubscribed after Back has fired, so the reset still runs on this back.
            if (_bool)
            {
                _transitions.Back.Unlisten(_inventoryManager.ResetBlink);
                _bool = false;
            }

            _interstitialController.Show();
        }

        /// <summary>
        /// Wraps the back signal injected for this window.
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }
    }
}
