/*
 * Manages the sandbox window. Each Show reports a sandbox unlock to analytics. Play switches the
 * game into sandbox mode and creates a starting raft before loading the "Game" scene, and Close
 * fires the back signal.
 */
using Acme.Gui.Abstractions;
using Garmerix;
using Construct.Controllers;
using Other;
using Save;
using UnityStore;
using Survival.Views;
using Acme.Gui.Signals;
using LoadLevelManager.Stories;
using LoadLevelManager.Stories.LuckyChest.Signals;
using Survival.Controllers;
using GameAnalyticsSDK;

namespace Survival.Windows
{
    public class SandboxWindowManager : AbstractWindowManager
    {
        private readonly SandboxWindow _view;
        private readonly OnBack _onBack;
        private readonly Loading _loading;
        private readonly SaveGameManager _saveGameManager;
        private readonly Builder _builder;
        private readonly AnalyticsRaft _analytics;
        public SandboxWindowManager(SandboxWindow view, OnBack onBack, Loading loading, SaveGameManager saveGameManager,
            Builder builder, AnalyticsRaft analytics) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _loading = loading;
            _saveGameManager = saveGameManager;
            _builder = builder;
            _analytics = analytics;
        }
        public override void Show()
        {
            // SandboxUnlock is reported on every Show, not only the first one.
            base.Show();
            _analytics.SandboxUnlock();
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnPlay);
        }

        private void OnPlay()
        {
            // The static sandbox flag is set first. The builder is then cleared before
            // CreateStartingRaft(false) runs, and only after both does the scene load.
            SaveGameManager.SandboxEnabled = true;
            _builder.Clear();
            _saveGameManager.CreateStartingRaft(false);
            _loading.LoadScene("Game");
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
