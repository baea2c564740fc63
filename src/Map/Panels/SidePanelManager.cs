/*
 * Runs the side panel of social network buttons. The constructor keeps only the configured buttons
 * whose Id appears in the localized "Social.Networks" value, so the buttons offered follow the
 * localization, and it hands them to the view once. Clicks come back through OnSocial, which logs
 * an analytics event and opens the button's link. The other members forward attach, listen,
 * back-button and ordering calls to the view.
 */
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Acme.Localization.Interfaces;
using Acme.Other;
using Other;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Survival.Map
{
    public class SidePanelManager : IPanel
    {
        private readonly SidePanel _view;
        private readonly AnalyticsManager _analytics;

        [Inject]
        public SidePanelManager(SidePanel view, SocialButtonSettings settings, AnalyticsManager analytics, ILocalization localization)
        {
            _view = view;
            _analytics = analytics;
            var socials = localization.Get("Social.Networks");
            _view.Construct(settings.SocialButtons.Where(button => socials.Contains(button.Id)).ToList());
        }

        public string Uid => "SidePanel";

        public void Attach(UnityEngine.Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnSocial);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public void AllowBack()
        {
            _view.SetBack(true);
        }

        public void DisallowBack()
        {
            _view.SetBack(false);
        }

        private void OnSocial(SocialButton.Settings settings)
        {
            var param = new Dictionary<string, object>()
            {
                {"url", settings.Id }
            };
            _analytics.Event("social.click", param);
            UnityEngine.Application.OpenURL(settings.Url);
        }

        public void SetSubling(bool atFirst)
        {
            // Unity draws later siblings on top, so true puts the panel behind its siblings and
            // false in front of them.
            if (atFirst)
            {
                _view.transform.SetAsFirstSibling();
            }
            else
            {
                _view.transform.SetAsLastSibling();
            }
        }
    }
}
