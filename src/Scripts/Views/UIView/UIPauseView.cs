/*
 * Pause and settings window. Listen wires close, the volume and sensitivity sliders, language, the
 * vibration and graphics toggles, main menu and, in the game scene only, new game. The Set methods
 * push current settings into the controls, showing one button of each on/off pair. Show and Hide
 * make the window and its nested canvas groups fully opaque or fully transparent around the base
 * animation, and Show also requests an interstitial ad.
 */
using System;
using Acme.Gui;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIPauseView : AnimationWindowPrefab
    {
        [SerializeField] private UISimpleButton _newGame;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Slider _volume;
        [SerializeField] private Slider _sensivity;
        [SerializeField] private UISimpleButton _language;
        [SerializeField] private UISimpleButton _vibrationOn;
        [SerializeField] private UISimpleButton _vibrationOff;
        [SerializeField] private UISimpleButton _graphicsOn;
        [SerializeField] private UISimpleButton _graphicsOff;
        [SerializeField] private UISimpleButton _restorePurchases;
        [SerializeField] private UISimpleButton _mainMenuButton;
        
        [Header("Кнопки соц.сетей")]
        [SerializeField] private UISimpleButton _facebookButton;
        [SerializeField] private UISimpleButton _vkButton;
        [SerializeField] private UISimpleButton _instagramButton;
        
        [SerializeField] private UISimpleButton _rateUsButton;
        
        public void Listen(Action onClose, Action<float> onVolume, Action<float> onSensivity,
            Action onLanguage, Action onVibrate, Action onGraphics, Action onRestore, Action onNewGame,
            Action<string> onSocial, Action onRateUs, Action onMainMenu)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
            
            _volume.ListenChange(onVolume);
            _sensivity.ListenChange(onSensivity);
            _language.Listen(onLanguage);
            // Both buttons of each on/off pair report to the same callback; which one is visible
            // is decided by SetVibration and SetGraphics.
            _vibrationOff.Listen(onVibrate);
            _vibrationOn.Listen(onVibrate);
            _graphicsOn.Listen(onGraphics);
            _graphicsOff.Listen(onGraphics);
            _mainMenuButton.Listen(onMainMenu);

            // Outside the scene named Game, the new game button is disabled and hidden, and
            // onNewGame is not attached.
            if (SceneManager.GetActiveScene().name != "Game")
            {
                _newGame.enabled = false;
                _newGame.gameObject.SetActive(false);
            }
            else
            {
                _newGame.Listen(onNewGame);
            }
        }
        
        public void SetVisibleVkontakteButton(bool visible)
        {
            // _vkButton and _facebookButton are shown as alternatives, so exactly one is active.
            _vkButton.gameObject.SetActive(visible);
            _facebookButton.gameObject.SetActive(!visible);
        }

        public void SetVibration(bool vibrate)
        {
            if (vibrate)
            {
                _vibrationOn.gameObject.SetActive(true);
                _vibrationOff.gameObject.SetActive(false);
            }
            else
            {
                _vibrationOn.gameObject.SetActive(false);
                _vibrationOff.gameObject.SetActive(true);
            }
        }
        
        public void SetGraphics(bool cellShader)
        {
            if (cellShader)
            {
                _graphicsOn.gameObject.SetActive(true);
                _graphicsOff.gameObject.SetActive(false);
            }
            else
            {
                _graphicsOn.gameObject.SetActive(false);
                _graphicsOff.gameObject.SetActive(true);
            }
        }
        
        public override void Show(Action listen)
        {
            CytarenSdk.Instance.ShowInterstitial();
            
            var group = GetComponent<CanvasGroup>();
            group.alpha = 1;
            // GetComponentsInChildren also returns the root's own group and, by default, skips
            // inactive children.
            var groups = GetComponentsInChildren<CanvasGroup>();
            foreach (var canvasGroup in groups)
            {
                canvasGroup.alpha = 1;
            }
            
            base.Show(listen);
        }

        public override void Hide(Action onComplete)
        {
            var group = GetComponent<CanvasGroup>();
            // With no CanvasGroup on the root the method returns early, so base.Hide is skipped
            // and onComplete is not invoked.
            if (group == null) return;
            group.alpha = 0;
            var groups = GetComponentsInChildren<CanvasGroup>();
            if (groups == null) return;
            foreach (var canvasGroup in groups)
            {
                if (canvasGroup != null)
                {
                    canvasGroup.alpha = 0;
                }
            }
            base.Hide(onComplete);
        }
        
        public override void Unlisten()
        {
            _close.Unlisten();
            _volume.UnlistenAll();
            _sensivity.UnlistenAll();
            _language.Unlisten();
            _vibrationOff.Unlisten();
            _vibrationOn.Unlisten();
            _graphicsOn.Unlisten();
            _graphicsOff.Unlisten();
            _mainMenuButton.Unlisten();
        }

        public void SetSensivity(float value)
        {
            // Unity's Slider raises its value-changed event when the assigned value differs from
            // the current one, so listeners attached to the slider can be triggered by this write.
            _sensivity.value = value;
        }

        public void SetVolume(float value)
        {
            _volume.value = value;
        }
    }
}
