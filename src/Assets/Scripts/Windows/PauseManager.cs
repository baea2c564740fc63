/*
 * Pause menu window. Show announces the pause through PauseSettings and fills the view from
 * GameSettings, and Hide announces the end of the pause. The view's controls write straight into
 * GameSettings, which is saved when the close button is used. Leaving for the main menu goes
 * through a yes/no confirmation before the "Map" scene loads.
 */
namespace Survival.Windows
{
    using System.Collections.Generic;
    using Acme.Analytics;
    using Acme.Gui.Abstractions;
    using Acme.Gui.Controllers;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Acme.Localization.Enums;
    using Acme.Localization.Interfaces;
    using Setting.Models;
    using Other;
    using Statistics.Models;
    using Statistics.Signals;
    using Survival.Views.UIView;
    using DG.Tweening;
    using Construct.Replace.Signals;
    using DefaultNamespace;

    public class PauseManager : AbstractWindowManager
    {
        private readonly Loading _loading;
        private readonly ILocalizationLanguage _language;
        private readonly UIPauseView _view;
        private readonly OnBack _onBack;
        private readonly GameSettings _settings;
        private readonly Transitions _transitions;
        private readonly AnalyticsManager _analytics;
        private readonly SocialButtonSettings _socialSettings;
        private readonly PauseSettings _onPauseSettings;
        private readonly AdvertiseSplash _splash;
        private readonly ReplaceSignals _replaceSignals;
        private Tween _bannerWait;
        
        public PauseManager(UIPauseView view, OnBack onBack, GameSettings settings,
			ReplaceSignals replaceSignals, PauseSettings pauseSettings,
			Transitions transitions, AnalyticsManager analytics,
			SocialButtonSettings socialSettings, ILocalizationLanguage language, Loading loading) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _settings = settings;
            _transitions = transitions;
            _analytics = analytics;
            _socialSettings = socialSettings;
            _language = language;
            _loading = loading;
            _replaceSignals = replaceSignals;
            _onPauseSettings = pauseSettings;
        }

        public override void Show()
        {
            // Announcing the pause before the view is filled and shown means listeners react as
            // soon as the menu opens; Hide sends false to end it.
            _onPauseSettings.Fire(true);
            _view.SetVibration(_settings.Vibration);
            _view.SetGraphics(_settings.Graphics);
            // The view works with sensitivity shifted down by 0.5, and OnSensitivity adds it back:
            // a stored 0.8 shows as 0.3, and a slider at 0.3 stores 0.8.
            _view.SetSensivity(_settings.Sensitivity - 0.5f);
            _view.SetVolume(_settings.Volume);
            // Resets any pending replace state whenever the pause menu opens.
            _replaceSignals.ResetReplace.Fire();
            // The Vkontakte button is shown only when the current language is Russian.
            _view.SetVisibleVkontakteButton(_language.CurrentLanguage == Language.Russian);
            base.Show();
        }

        public override void Listen()
        {
            // Handlers are passed by position, so this order must match the view's Listen
            // parameters.
            _view.Listen(OnClose, OnVolume, OnSensitivity, OnLanguage, OnVibrate,
                OnGraphics, OnRestoreP, OnNewGame, OnSocial, OnRateUs, OnMainMenu);
        }

        void OnMainMenu()
        {
            // No callback is given for "No", so declining only closes the confirmation.
            var value = new YesNoPopupManager.Data()
            {
                YesAfter = false,
                GrayIcons = false,
                OnYes = OnGoMainMenu,
                OnNo = null,
                Uid = "MainMenu"
            };
            _transitions.YesNo.Fire(value);
        }

        private void OnGoMainMenu()
        {
            // Confirming loads the "Map" scene through the Loading service.
            _loading.LoadScene("Map");
        }

        private void OnRateUs()
        {
            _analytics.Event("press_rate_us");
        }

        private void OnSocial(string id)
        {
            var param = new Dictionary<string, object> {{"url", id}};
            // Logs the social click with the button's id under the "url" parameter.
            _analytics.Event("social.in_pause_click", param);
        }

        public override void Hide(System.Action onComplete)
        {
            _onPauseSettings.Fire(false);
            base.Hide(onComplete);
        }

        private void OnRestoreP()
        {
            _transitions.Alert.Fire("RestorePurchases");
        }

        private void OnGraphics()
        {
            // SetGraphics and SetVibration return the resulting setting, which the view then
            // displays.
            _view.SetGraphics(_settings.SetGraphics());
        }

        private void OnVibrate()
        {
            _view.SetVibration(_settings.SetVibration());
        }

        private void OnClose()
        {
            // Settings are saved only on this close path, before going back.
            _settings.Save();
            _onBack.Fire();
        }

        private void OnNewGame()
        {
            _transitions.NewGame.Fire();
        }

        private void OnLanguage()
        {
            _settings.NextLanguage();
        }

        private void OnSensitivity(float value)
        {
            // Reverses the 0.5 shift applied in Show.
            _settings.Sensitivity = value + 0.5f;
        }

        private void OnVolume(float value)
        {
            _settings.Volume = value;
        }

        public class Transitions
        {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;
            public readonly OpenSignal<NewGameManager> NewGame;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNo;

            public Transitions(WindowsController windows)
            {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
                NewGame = windows.Window<NewGameManager>();
                YesNo = windows.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
    }
}
