/*
 * Drives the main menu view. Show attaches the side panel, decides whether sandbox can start and
 * refreshes the premium state. Play and sandbox both hide the window, set the static
 * SandboxEnabled flag, then load the "Game" scene. Sandbox is available when the saved player has
 * reached level 9 or the sandbox purchase key is stored in the data service.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Core.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Market;
using Acme.Signals;
using Save;
using Save.Models;
using Survival.Map;
using Survival.Models;
using UnityEngine;

namespace DefaultNamespace.MainScreen
{
    public class MainScreenWindowManager : AbstractWindowManager
    {
        /// <summary>
        /// Only the presence of this key marks the sandbox as bought.
        /// </summary>
        private const string SAVE_SANDBOX_KEY = "save.sandbox.key";
        private readonly MainScreenWindow _view;
        private readonly SidePanelManager _sidePanel;
        private readonly Other.MyVideoPlayer _videoPlayer;
        private readonly Other.Loading _loading;
        private readonly IDataService _dataService;
        private readonly SubscriptionManager _subscriptionManager;

        public MainScreenWindowManager(MainScreenWindow view, SidePanelManager sidePanel,Other.MyVideoPlayer videoPlayer,
            Other.Loading loading,SubscriptionManager subscriptionManager,IDataService dataService) : base(view)
        {
            _view = view;
            _sidePanel = sidePanel;
            _videoPlayer = videoPlayer;
            _loading = loading;
            _dataService = dataService;
            _subscriptionManager = subscriptionManager;
        }

        private void OnPremium()
        {
            // OnPremiumBuySuccess is passed in as the callback for the subscription result.
            _subscriptionManager.SubscribePremium(OnPremiumBuySuccess);
            Debug.Log("Premium");
        }
        
        private void OnPremiumBuySuccess(Subscription subscription,Response response)
        {
            // Any response other than Ok leaves the premium panel open.
            if(response != Response.Ok) return;
            
            _view.ShowPremiumWindow(false);
            _view.PremiumRefresh();
        }

        private void OnBuySandbox()
        {
            Debug.Log("Buy sandbox");
            // Records the purchase, then closes the sandbox panel and switches to the start
            // button.
            OnSandboxBuySuccess();
            _view.ShowSandboxWindow(false);
            _view.EnableSandboxButton(true);
        }
        
        private void OnSandboxBuySuccess()
        {
            SetSandboxBuy();
        }
        
        public override void Show()
        {
            // The side panel is attached and handed to the view before base.Show, so the view's
            // panel calls can reach it.
            _sidePanel.Attach(_view.transform);
            _view.SetSidePanel(_sidePanel);
            _view.EnableSandboxButton(IsSandboxActivate());
            _view.PremiumRefresh();
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnPlay, OnSandbox,OnPremium,OnBuySandbox);
            _sidePanel.Listen();
        }

        private void OnSandbox()
        {
            // Does nothing when sandbox is not unlocked.
            if (!IsSandboxActivate()) return;
            Hide(null);
            // The flag is set before the scene load starts.
            SaveGameManager.SandboxEnabled = true;
            LoadGameLevel();
        }

        private void OnPlay()
        {
            Hide(null);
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
            _sidePanel.Unlisten();
        }

        private bool IsSandboxActivate()
        {
            var playerJson = _dataService.GetObject<PlayerJson>(SettingsPrefs.GetKey("Player"));
            // && binds tighter than ||, so this reads (json present and level >= 9) or bought. A
            // level 8 player with the key gets true; no saved player and no key gives false.
            return playerJson != null && playerJson.Level >= 9 || IsSandboxBuy();
        }

        private bool IsSandboxBuy()
        {
            // Only the key's presence is checked; the stored bool value is never read.
            return _dataService.Has(SAVE_SANDBOX_KEY);
        }
        
        private void SetSandboxBuy()
        {
            _dataService.SetBool(SAVE_SANDBOX_KEY, true);
        }
    }
}
