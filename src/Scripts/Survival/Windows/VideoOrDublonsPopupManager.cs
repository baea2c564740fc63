/*
 * Shows a choice between watching a video and paying dublons, with texts picked from the Uid in
 * the data and the caller's callbacks run by each button. Only the close button fires back here;
 * the video and dublons callbacks must close the popup themselves if needed.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class VideoOrDublonsPopupManager : AbstractWindowManager, IOpen<VideoOrDublonsPopupManager.Data>, IPopUp
    {
        private readonly VideoOrDublonsPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private Data _data;
        public VideoOrDublonsPopupManager(VideoOrDublonsPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnDublons, OnClose);
        }
        
        public void Open(Data data)
        {
            _data = data;
            var header = _localization.Get("Popups." + data.Uid + ".Header");
            // These two strings are treated as a failed lookup and fall back to a generic
            // attention header.
            if (header.Equals("No Translations") || header.Equals("Exception"))
            {
                header = _localization.Get("Popups.Alert.Attention");
            }
            var description = _localization.Get("Popups." + data.Uid + ".Description");
            // Uid "NotEnoughSpace" always uses the generic video-or-dublons description, even when
            // its own text exists.
            if (data.Uid.Equals("NotEnoughSpace") || description.Equals("No Translations") || description.Equals("Exception"))
            {
                description = _localization.Get("Popups.VideoOrDublons.Description");
            }
            _view.Set(data.DublonsCost, header, description);
        }
        
        /// <summary>
        /// Open must have run first, since _data is null until then.
        /// </summary>
        private void OnVideo()
        {
            _data.OnVideo();
        }

        private void OnDublons()
        {
            _data.OnDublons();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public class Data
        {
            public Action OnVideo;
            public Action OnDublons;
            public int DublonsCost;
            public string Uid;
        }
    }
}
