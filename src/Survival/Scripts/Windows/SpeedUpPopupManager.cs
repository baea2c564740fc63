/*
 * Shows a speed-up popup whose actions come from the caller. Open stores the caller's Data and
 * fills the view with the video label, the dublon cost and a localized description. It shows the
 * video button only when RemainingTime is above 20. The video and dublon buttons just invoke the
 * matching callbacks from that Data, so Open must run before either is clicked, and closing fires
 * the back signal.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using Survival.Views.UIView;
using Unity.Collections;

namespace Survival.Windows
{
    public class SpeedUpPopupManager : AbstractWindowManager, IOpen<SpeedUpPopupManager.Data>, IPopUp
    {
        public class Data
        {
            public Action OnVideo;
            public Action OnDublons;
            public int DublonsCost;
            public string VideoSpeedUp;
            public int RemainingTime;
        }

        private readonly SpeedUpPopup _view;
        private readonly OnBack _onBack;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly LocalizationManager _localization;

        private Data _data;

        /// <summary>
        /// RemainingTime must be strictly greater than this, so a value of 20 hides the video
        /// button and 21 shows it.
        /// </summary>
        private const int MIN_SECONDS_FOR_VIDEO_BUTTON = 20;

        public SpeedUpPopupManager(SpeedUpPopup view, UpdateInterfaceTree updateTree, 
            LocalizationManager localization, OnBack onBack) : base(view)
        {            
            _view = view;
            _onBack = onBack;
            _updateTree = updateTree;
            _localization = localization;
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnDublons, OnClose);
        }
        
        public void Open(Data data)
        {
            _data = data;
            var description = _localization.Get("Popups.SpeedUp", "Description");
            
            _view.Set(data.VideoSpeedUp, data.DublonsCost, description);
            _view.ShowVideoButton(data.RemainingTime > MIN_SECONDS_FOR_VIDEO_BUTTON);
        }

        private void OnVideo()
        {
            // The popup does not close itself here; whatever follows is left to the caller's
            // callback.
            _data.OnVideo.Invoke();
        }

        private void OnDublons()
        {
            _data.OnDublons.Invoke();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
