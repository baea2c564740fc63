/*
 * Drives the main menu window. Show decides from saved data whether sandbox is unlocked and
 * whether the play button reads as a new game or resume, and Listen wires the view's buttons. Each
 * click hides the menu, sets the static SaveGameManager.SandboxEnabled flag and loads the Game
 * scene. Analytics calls mark menu display, the survival click and sandbox start.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Garmerix;
using DefaultNamespace;
using Other;
using Save;
using Save.Models;
using Survival.Map;
using Survival.Models;
using Survival.Windows;
using UnityEngine;

namespace MainScreen
{
    public class MainScreenWindowManager2 : AbstractWindowManager
    {
        /// <summary>
        /// Wraps the signal that opens the privacy window so it arrives as one constructor
        /// argument.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PrivacyUpdateManager> Privacy;

            public Transitions(WindowsController window)
            {
                Privacy = window.Window<PrivacyUpdateManager>();
            }
        }

        private readonly MainScreenWindow2 _view;
        private readonly SidePanelManager _sidePanel;
        private readonly MyVideoPlayer _videoPlayer;
        private readonly Loading _loading;
        private readonly IDataService _dataService;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsRaft _analytics;
        private readonly AdvertiseShow _advertiseShow;
        private readonly Transitions _transitions;

        public MainScreenWindowManager2(MainScreenWindow2 view,
            SidePanelManager sidePanel,
            MyVideoPlayer videoPlayer,
            Loading loading,
            IDataService dataService,
            LocalizationManager localization,
            AnalyticsRaft analytics,
            AdvertiseShow advertiseShow,
            Transitions transitions) : base(view)
        {
            _view = view;
            _sidePanel = sidePanel;
            _videoPlayer = videoPlayer;
            _loading = loading;
            _dataService = dataService;
            _localization = localization;
            _analytics = analytics;
            _advertiseShow = advertiseShow;
            _transitions = transitions;
        }

        public override void Show()
        {
            _view.EnableSandboxButton(IsSandboxActivate());
            // The label switches to Resume once the data service holds the my.video.showed key.
            bool play = _dataService.Has("my.video.showed");
            _view.SetPlayButtonName(!play ? _localization.Get("Interface", "StartNewGame") : _localization.Get("Interface", "Resume"));
            base.Show();
            _analytics.StartQuest("mainmenu_show");
        }

        public override void Listen()
        {
            _view.Listen(OnPlay, OnSandbox);
        }

        private void ShowPrivacy()
        {
            // Fires the privacy window only while the saved IsPermissionShow flag reads false.
            if (!_dataService.GetBool("IsPermissionShow", false))
                _transitions.Privacy.Fire();
        }

        private void OnSandbox()
        {
            // Clicks are ignored unless the unlock rule still holds, regardless of how the button
            // looks.
            if(!IsSandboxActivate())
                return;
			
            Hide(null);
            SaveGameManager.SandboxEnabled = true;
            _analytics.SandboxStart();
            _advertiseShow.ShowInterstitial("start_sandbox", null);
            LoadGameLevel();
        }
		
        private void OnPlay()
        {
            Hide(null);
            _analytics.StartQuest("mainmenu_survival_click");
            SaveGameManager.SandboxEnabled = false;
            LoadGameLevel();
        }

        private void LoadGameLevel()
        {
            _loading.LoadScene("Game");
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Sandbox unlocks at player level 9: no saved player gives false, level 8 gives false, and
        /// level 9 or above gives true.
        /// </summary>
        private bool IsSandboxActivate()
        {
            PlayerJson result = _dataService.GetObject<PlayerJson>(SettingsPrefs.GetKey("Player"));
            if(result == null)
                return false;
			
            if(result.Level < 9)
                return false;

            return true;
        }
    }
}
