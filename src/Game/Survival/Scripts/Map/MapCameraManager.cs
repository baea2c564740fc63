/*
 * Drives the map camera. Zooming in moves the Dummy to the chosen location and plays the first
 * timeline, and zooming out plays the second timeline and turns touchpad scrolling back on.
 * PlayCamera ignores requests while a timeline is running and clears IsPlaying after the
 * director's duration through a DOTween delayed call. The zoom-out button fires the ZoomOut
 * signal, and so does the misclick signal, but only while the zoom button flag is set. The home
 * button loads the "Game" scene.
 */
using Acme.Gui.Interfaces;
using Acme.Joys;
using DG.Tweening;
using Survival.Map;
using Survival.Widgets.UI.Controll;
using Survival.Widgets.UI.Cutscene;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;
using Signal;

namespace Survival.Map
{
    public class MapCameraManager : IPanel
    {
        private readonly CameraPanel _view;
        private readonly PlayableDirector _playableDirector;
        private readonly TimelineAsset[] _timeLines;
        private readonly Dummy _dummy;
        private readonly JoysPlayer _joys;
        private readonly MapSignals.ZoomOut _zoomOut;
        private readonly MapSignals.Misclick _misclick;
        private readonly Other.Loading _loading;
        private readonly Other.MyVideoPlayer _videoPlayer;

        private CameraShot _currentShot;
        private bool _zoom;
        private bool _zoomOutActive;

        public MapCameraManager
        (
            CameraPanel view,
            PlayableDirector playableDirector,
            TimelineAsset[] timeLines,
            Dummy dummy,
            JoysPlayerSettings joysSettings,
            MapSignals.ZoomOut zoomOut,
            MapSignals.Misclick misclick,
            Other.Loading loading,
            Other.MyVideoPlayer videoPlayer
        )
        {
            _view = view;
            _playableDirector = playableDirector;
            _timeLines = timeLines;
            _dummy = dummy;
            _joys = joysSettings.Joys;
            _zoomOut = zoomOut;
            _misclick = misclick;
            _loading = loading;
            _videoPlayer = videoPlayer;

            // The view is given the camera rig in the constructor so its touchpad is ready before
            // Listen enables scrolling.
            _view.Init(_joys);
        }

        public bool IsPlaying { get; private set; }

        public void Listen()
        {
            // Pairs with Unlisten, which removes the same OnMissClick handler.
            _misclick.Listen(OnMissClick);
            _view.Listen(OnZoomOut, StartGame);
        }

        private void StartGame()
        {
            LoadGameLevel();
        }

        private void LoadGameLevel()
        {
            _loading.LoadScene("Game");
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _misclick.Unlisten(OnMissClick);
        }

        public void ZoomIn(ILocation location)
        {
            if (location == null)
            {
                return;
            }

            // When the shot is already Close, no timeline plays, but scrolling is still turned off
            // and the zoom flag is still set.
            if (_currentShot != CameraShot.Close)
            {
                _dummy.SetPosition(location.GetPosition());
                // Index 0 is used for zooming in and index 1 for zooming out, so the array needs
                // at least two timelines.
                PlayCamera(_timeLines[0]);
                _currentShot = CameraShot.Close;
            }

            _view.DisableScroll();
            _zoom = true;
        }

        public void ZoomOut()
        {
            // Ignored while a timeline is playing or when the camera has not zoomed in.
            if (IsPlaying || !_zoom)
            {
                return;
            }

            PlayCamera(_timeLines[1]);
            _currentShot = CameraShot.Far;
            _view.EnableScroll();
            _zoom = false;
        }

        public void ActiveZoomButton(bool active)
        {
            // This flag gates whether a misclick zooms out.
            _zoomOutActive = active;
            _view.ActiveZoomButton(active);
        }

        private void OnMissClick()
        {
            if (_zoomOutActive)
            {
                _zoomOut.Fire();
            }
        }

        private void OnZoomOut()
        {
            _zoomOut.Fire();
        }

        private void PlayCamera(TimelineAsset asset)
        {
            // Only one timeline plays at a time. A request made during playback is dropped rather
            // than queued.
            if (!IsPlaying)
            {
                IsPlaying = true;
                _playableDirector.Play(asset, DirectorWrapMode.Hold);
                // The director's duration is read after Play, so the delay matches the timeline
                // that has just started, measured in seconds.
                DOVirtual.DelayedCall((float) _playableDirector.duration, Hold);
            }
        }

        private void Hold()
        {
            IsPlaying = false;
        }

        public string Uid => "CameraManager";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }
    }
}
