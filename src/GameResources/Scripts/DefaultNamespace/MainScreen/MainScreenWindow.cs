/*
 * Main menu view with a play button and two animated panels, sandbox and premium. Listen binds the
 * manager's callbacks and also the buttons that open and close each panel. _isSandboxOpen and
 * _isPremiumOpen stop a panel from opening while the other one is up. Showing a panel moves it to
 * the front and brings the side panel forward, once SetSidePanel has supplied one.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Map;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.MainScreen
{
    public class MainScreenWindow : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _playButton;
        
        [Header ("Песочница")] 
        [SerializeField] private UISimpleButton _startSandboxButton;
        [SerializeField] private UISimpleButton _openSandboxButton;
        [SerializeField] private UISimpleButton[] _closeSandboxButton;
        [SerializeField] private UISimpleButton _buySandboxButton;
        [SerializeField] private Animator _sandboxAnimator;
        
        [Header("Премиум")]
        [SerializeField] private Animator _premiumAnimator;
        [SerializeField] private UISimpleButton _openPremiumButton;
        [SerializeField] private UISimpleButton[] _closePremiumButton;
        [SerializeField] private UISimpleButton _premiumButton;
        [SerializeField] private Text _expiredText;
        
        private SidePanelManager _sidePanel;
        bool _isPremium;
        /// <summary>
        /// Set by ShowSandboxWindow; while true, ShowPremiumWindow(true) does nothing.
        /// </summary>
        private bool _isSandboxOpen;
        /// <summary>
        /// Set by ShowPremiumWindow; while true, ShowSandboxWindow(true) does nothing.
        /// </summary>
        private bool _isPremiumOpen;
        [Inject] private SubscriptionManager _subscription;
        [Inject] private LocalizationManager _localization;

        public void Listen(Action onPlay,Action onSandbox,Action onPremium,Action onBuySandbox)
        {
            _playButton.Listen(onPlay);
            _startSandboxButton.Listen(onSandbox);
            _buySandboxButton.Listen(onBuySandbox);

            // The open and close buttons are handled inside the view and run no manager callback.
            _openSandboxButton.Listen(()=> ShowSandboxWindow(true));
            for (int i = 0; i < _closeSandboxButton.Length; i++)
            {
                // Each close button triggers the same hide call.
                _closeSandboxButton[i].Listen(()=> ShowSandboxWindow(false));
            }
            
            _openPremiumButton.Listen(()=> ShowPremiumWindow(true));
            for (var i = 0; i < _closePremiumButton.Length; i++)
            {
                _closePremiumButton[i].Listen( () => ShowPremiumWindow(false) );
            }

            _premiumButton.Listen(onPremium);
        }

        public override void Unlisten()
        {
            _playButton.Unlisten();
            _startSandboxButton.Unlisten();
            _openSandboxButton.Unlisten();
            _buySandboxButton.Unlisten();
            for (var i = 0; i < _closeSandboxButton.Length; i++)
            {
                _closeSandboxButton[i].Unlisten();
            }
            _openPremiumButton.Unlisten();
            for (var i = 0; i < _closePremiumButton.Length; i++)
            {
                _closePremiumButton[i].Unlisten();
            }
            _premiumButton.Unlisten();
        }

        public void EnableSandboxButton(bool enable)
        {
            // Exactly one of the two is active: the start button when sandbox is available,
            // otherwise the button that opens the sandbox panel.
            _startSandboxButton.gameObject.SetActive(enable);
            _openSandboxButton.gameObject.SetActive(!enable);
        }
        
        public void SetSidePanel(SidePanelManager sidePanel)
        {
            _sidePanel = sidePanel;
            // Puts the side panel into its no-window state as soon as it is attached.
            BringSidePanel(false);
        }
        
        private void BringSidePanel(bool showWindow)
        {
            // Until SetSidePanel has been called, side panel changes are skipped.
            if(_sidePanel != null)
                _sidePanel.SetSubling(showWindow); 
        }

        public void ShowPremiumWindow(bool show)
        {
            // The refresh runs even when the open request below is refused.
            PremiumRefresh();
            
            // Opening is refused while the sandbox panel is up; closing always goes through.
            if(show && _isSandboxOpen) return;
            
            // Moving the panel to last sibling draws it above its siblings.
            _premiumAnimator.gameObject.transform.SetAsLastSibling();
            BringSidePanel(show);
            // The trigger names must match the animator's Show and Hide triggers.
            _premiumAnimator.SetTrigger(!show ? "Hide" : "Show");
            
            _isPremiumOpen = show;
        }

        public void PremiumRefresh()
        {
            // Reads the static IsPremium flag rather than the injected _subscription instance.
            if (SubscriptionManager.IsPremium)
            {
                // Premium users see the expired text and no longer get the open button.
                _expiredText.Activate();
                _openPremiumButton.Deactivate();
            }
            else
            {
                _expiredText.Deactivate();
                _openPremiumButton.Activate();
            }
        }

        public void ShowSandboxWindow(bool show)
        {
            // Mirrors the premium check: the sandbox panel cannot open over an open premium panel.
            if(show && _isPremiumOpen) return;
            
            _sandboxAnimator.gameObject.transform.SetAsLastSibling();
            BringSidePanel(show);
            _sandboxAnimator.SetTrigger(!show ? "Hide" : "Show");

            _isSandboxOpen = show;
        }
    }
}
