/*
 * Runs the exit confirmation popup. The view's first two callbacks both just step back, and the
 * third saves the player and then asks the view to quit.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views;
using Save;
using Statistics.Signals;
using Survival.Views.UIView;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Windows
{
    public class ExitFromGameManager : AbstractWindowManager,
                                        IPopUp
    {
        private readonly UIExitFromGameView _view;
        private readonly Survival.Controllers.PlayerManager _playerManager;
        private readonly OnBack                              _onBack;

        public ExitFromGameManager(UIExitFromGameView view,
                                   Survival.Controllers.PlayerManager playerManager,
                                   OnBack onBack)
            : base(view)
        {
            _view          = view;
            _playerManager = playerManager;
            _onBack        = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose, OnBack);
        }
        
        public override void Show()
        {
            // Logs to the Unity console on every show, before the base class displays the window.
            Debug.Log("+++++++++++++++++++++++++++ Escape !!!!");
            base.Show();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnBack()
        {
            // Saving comes first so progress is written before the view quits the game.
            _playerManager.Save();
            _view.QuitGame();
        }
    }
}
