/*
 * Drives the HUD status bar: the level, experience fill, rating, currency and process-count texts,
 * the shop red marker, and a set of UIStatus widgets matched to model statuses by Uid. In sandbox
 * mode Awake hides the whole status group; otherwise it shows the thirst and hunger widgets.
 * Refresh acts only on every fifth call, pushing health, thirst and hunger values along with the
 * rating and the shop marker. ListenButtonProcesses wires the process, bank and video buttons only
 * once, but re-applies the visibility of the processes block on every call.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Other;
using Survival.Models;
using Survival.Scales.Interfaces;
using Survival.Views.UIPanels;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UIHudStatusBar : AbstractPanel
    {
        [SerializeField]
        private UISimpleButton _videoBtn;
        [SerializeField]
        private Image _expirience;

        [SerializeField]
        private Text _level;

       
        [SerializeField]
        private UIExpiriencePanel _expiriencePanel;

        [SerializeField]
        private UIStatus[] _uiStatus;

        [SerializeField]
        private UISimpleButton[] _banks;

        [SerializeField]
        private Text _processesText;
        
        [SerializeField]
        private Text _dublons;
        
        [SerializeField]
        private Text _ratingValue;
        
        [SerializeField]
        private UISimpleButton _processesButton;
        
        [SerializeField]
        private RedMarkerShop _redMarkedShop;
        
        [SerializeField]
        private GameObject _processes;

        [SerializeField]
        private GameObject _statuses;

        private Coroutine _routine;

        /// <summary>
        /// Set after the first ListenButtonProcesses so that later calls don't add the same
        /// listeners again.
        /// </summary>
        private bool _onListen;

        private float _prevSize;

        private bool _isPlayerScreen;

        private Text _valueRestoreHunger;

        private Text _valueRestoreThirst;

        private Text _valueRestoreHealth;
        
        /// <summary>
        /// Call counter for the Refresh throttle; it resets to zero each time an update goes
        /// through.
        /// </summary>
        private int _refreshPause;

        #region Public Methods
        
        private void Awake()
        {
            // In sandbox mode the status group is deactivated and no widget is shown.
            if (Save.SaveGameManager.SandboxEnabled)
            {
                _statuses.SetActive(false);
                return;
            }
            else
            {
                _statuses.SetActive(true);
                ShowStatus("Thirst");
                ShowStatus("Hunger");
            }
            
        }

        public void ListenButtonProcesses(Action onShowProcesses, Action onBank, Action onBankMoney, Action onVideo)
        {
            // Runs before the guard, so the premium state is re-applied on every call, even after
            // the buttons are already wired.
            _processes.SetActive(!SubscriptionManager.IsPremium);
            
            if (_onListen)
            {
                return;
            }
            
            _processesButton.Listen(onShowProcesses);
            // The first bank button gets onBankMoney and the second gets onBank, the reverse of
            // the parameter order; the array needs at least two entries.
            _banks[0].Listen(onBankMoney);
            _banks[1].Listen(onBank);
            _videoBtn.Listen(onVideo);
            _onListen = true;
        }

        public void Refresh(PlayerStatus status, int rating, bool isPause, bool isPlayerScreen)
        {
            // Example: calls one to four only increment the counter; the fifth resets it and
            // updates the widgets, so the displayed values change on one call in five.
            _refreshPause++;
            
            if (_refreshPause < 5)
            {
                return;
            }

            _refreshPause = 0;
            
            _isPlayerScreen = isPlayerScreen;
            ShowHealthBonus(isPause, status.Health.Value, status.Health.Maximum, status.Health.Regenerate);
            SetStatus(status.Health);
            SetStatus(status.Thirst);
            SetStatus(status.Hunger);
            SetRegenerateValue(status);
            SetRating(rating);
            ShowShopRedMark(RedMarkerForModernShopManager.ScoreMarked);
        }

        private void ShowShopRedMark(int marked)
        {
            _redMarkedShop.Show(marked);
        }
        
        private void SetRegenerateValue(PlayerStatus status)
        {
        }

        public void ShowHealthBonus(bool isPause, int value, int max, int amountHealthBonus)
        {
            var valueProgress = (float)value;
            valueProgress /= max;
        }


        private void SetStatus(IStatus status)
        {
            // SingleOrDefault returns null when no widget has the status's Uid, and that status is
            // skipped. It throws if two widgets share a Uid, so widget uids must be unique.
            UIStatus uiStatus = _uiStatus.SingleOrDefault(f => f.Uid == status.Uid);
            if (uiStatus != null)
            {
                uiStatus.SetValue(status.Value, status.Maximum, _isPlayerScreen);
            }
        }

        private void SetRating(int rating)
        {
            _ratingValue.text = rating.ToString();
        }

        public void Listen(Action<RestoringType, UISimpleButton> onButton)
        {
            _expiriencePanel.Listen();
        }


        public override void Unlisten() {
            if (this._routine != null && base.gameObject != null)
            {
                // Stops the stored coroutine only while one is recorded and the object still
                // exists.
                base.StopCoroutine(this._routine);
            }

            _expiriencePanel.Unlisten();
            Debug.Log("[HealthBar] <color=red> Unlisten</color>");
        }

        public void HungerRestoringActive(bool active)
        {
        }

        public void ThirstRestoringActive(bool active)
        {
        }

        public void HealthRestoringActive(bool active)
        {
        }

        public void ThirstRestoringLocked()
        {
        }

        public void HungerRestoringLocked()
        {
        }

        public void ShowExpirience(string amount) {
            _expiriencePanel.Show(amount);
        }
        
        public void SetLevel(int level) {
            _level.text = level.ToString();
        }

        public void SetProgress(float value) {
            _expirience.fillAmount = value;
        }
        
        public void SetProcesses(int current, int max)
        {
            if (_processesText == null)
            {
                return;
            }
            
            // Example: current 3 and max 10 show as "3/10".
            _processesText.text = current + "/" + max;
        }

        public void SetDublons(int count) {
            _dublons.text = count.ToString();
        }

        public void ShowStatus(string uid)
        {
            // Uses the same unique-Uid lookup as SetStatus; an unknown uid does nothing.
            UIStatus uiStatus = _uiStatus.SingleOrDefault(f => f.Uid == uid);

            if (uiStatus == null)
            {
                return;
            }
            
            uiStatus.Show();
        }

        public void HideStatus(string uid)
        {
            UIStatus uiStatus = _uiStatus.SingleOrDefault(f => f.Uid == uid);

            if (uiStatus == null)
            {
                return;
            }
            
            uiStatus.Hide();
        }

        #endregion
    }
}
