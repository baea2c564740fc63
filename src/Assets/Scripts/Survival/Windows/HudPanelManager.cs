/*
 * Manages the HUD panel together with its child IHud panels, which the base class handles. Listen
 * wires the view's initialized callback to the OnInterfaceInitialized signal, lets the base class
 * listen, and then attaches the health manager to the view. Because the class is a Zenject
 * IInitializable, Initialize loads the save game and then the characteristics.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Construct.Controllers;
using Save;
using Survival.Controllers;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Windows
{
    public class HudPanelManager : PanelWindowManager<IHud>, IInitializable
    {
        private readonly HudPanelView _view;
        private readonly SaveGameManager _save;
        private readonly OnInterfaceInitialized _onInterfaceInitialized;
        private readonly HealthManager _health;
        private readonly ICharacteristicManager _characteristicsManager;

        public HudPanelManager(HudPanelView view, List<IHud> panels, SaveGameManager save, HealthManager health, OnInterfaceInitialized onInterfaceInitialized, ICharacteristicManager characteristicsManager) : base(
            view, panels)
        {
            _view = view;
            _save = save;
            _onInterfaceInitialized = onInterfaceInitialized;
            _health = health;
            _characteristicsManager = characteristicsManager;
        }
        
        /// <summary>
        /// The view callback is registered before the child panels start listening, and the health
        /// manager is attached last.
        /// </summary>
        public override void Listen()
        {
            _view.Listen(OnInitialized);
            base.Listen();
            _view.Attach(_health);
        }

        /// <summary>
        /// Relays the view's own "initialized" event to the rest of the game as a signal.
        /// </summary>
        private void OnInitialized()
        {
            _onInterfaceInitialized.Fire();
        }

        /// <summary>
        /// Reverses Listen: the view stops listening before the child panels do.
        /// </summary>
        public override void Unlisten()
        {
            _view.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Zenject calls this once at initialization. The save game is loaded before the
        /// characteristics manager loads.
        /// </summary>
        public void Initialize()
        {
            _save.Load();
            _characteristicsManager.Load();
        }
    }
}
