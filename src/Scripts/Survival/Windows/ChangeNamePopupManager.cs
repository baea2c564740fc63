/*
 * Popup for renaming the player that is also a stepped ticker for the HUD dublon count. Initialize
 * must run before Listen, because Listen passes the current name from the player data that
 * Initialize loads. Accepting writes the new name straight into that player data and goes back.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Savium;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    public class ChangeNamePopupManager : AbstractWindowManager, IInitializable, IStepable, IPopUp
    {
        private readonly ChangeNamePopup _view;
        private readonly PlayerManager _playerManager;
        private readonly UIHudStatusBar _statusBar;
        private readonly OnBack _onBack;
        
        /// <summary>
        /// Loaded once in Initialize; the same object is edited on accept and read by Step.
        /// </summary>
        public Save.Models.PlayerJson _player;
        private int _delay;

        public ChangeNamePopupManager(ChangeNamePopup view, OnBack onBack, PlayerManager playerManager, UIHudStatusBar statusBar) : base(view)
        {
            _view = view;
            _playerManager = playerManager;
            _statusBar = statusBar;
            
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnAccept, OnClose, _player.Name);
        }

        public void Initialize()
        {
            _player = _playerManager.GetPlayerJson();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnAccept(string name)
        {
            if (_player == null)
            {
                UnityEngine.Debug.LogErrorFormat("[{0}] can't accept cause _player == null", GetType());
                return;
            }

            _player.Name = name;
            _onBack.Fire();
        }

        /// <summary>
        /// Never reports a pause, so Step keeps running.
        /// </summary>
        public bool IsPaused => false;

        public void Step()
        {
            // Refreshes every 20th step: _delay counts up to 20, then resets to 0 and writes
            // dublons, so steps 20, 40 and so on update the bar.
            _delay++;
            if (_delay < 20)
                return;

            _delay = 0;
            
            if (_statusBar != null && _player != null)
            {
                _statusBar.SetDublons(_player.Dublon);
            }
        }
    }
}
