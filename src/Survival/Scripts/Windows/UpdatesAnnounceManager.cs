/*
 * Shows the updates announcement window and reports how it is used. Listen fills the texts,
 * placing the app version into the localized content, and records the time. Closing sends the
 * viewing time to analytics and goes back. The more button logs a click and opens the URL of the
 * first configured social network.
 */
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Controllers;
using Other;
using Survival.Map;
using Survival.Views;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Survival.Windows
{
    public class UpdatesAnnounceManager : AbstractWindowManager
    {
        private readonly UIUpdatesAnnounceView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly SocialButtonSettings _settings;

        private DateTime _openTime;

        public UpdatesAnnounceManager(UIUpdatesAnnounceView view, OnBack onBack,
            LocalizationManager localization, AnalyticsManager analytics, SocialButtonSettings settings) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _analytics = analytics;
            _settings = settings;
        }

        public override void Listen()
        {
            var version = _localization.Get("GameOver", "Version");
            var headerText = _localization.Get("UpdatesAnnounce", "Header");
            // Application.version fills the {0} placeholder of the localized content.
            var contentText = string.Format(_localization.Get("UpdatesAnnounce", "Content"), Application.version);

            _view.Set(version, headerText, contentText);
            _view.Listen(OnClose, OnMore);

            // Viewing time is measured from Listen, not from Show.
            _openTime = DateTime.Now;
        }

        private void OnClose()
        {
            // The seconds since Listen are rounded by TimeManager.RoundTime before being sent as
            // "Time".
            var timeString = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "Time", timeString }
            };
            _analytics.Event("window.look.Announce", param);
            _onBack.Fire();
        }

        private void OnMore()
        {
            var socialString = _localization.Get("Social.Networks");
            // Only the first comma-separated id is used. The Url lookup needs at least one
            // non-empty entry, and it needs an entry in SocialButtons with that Id.
            var socials = socialString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            var settings = _settings.SocialButtons.Find(f => f.Id == socials[0]);
            var url = settings.Url;

            var param = new Dictionary<string, object>
            {
                { "url", url },
            };
            _analytics.Event("social.click", param);

            Application.OpenURL(url);
        }
    }
}
