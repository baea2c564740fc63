/*
 * Holds the island location panels taken from the factory, attaches them under a parent transform
 * or detaches them, and reacts to zoom-in signals. On a zoom-in it moves the dummy to the chosen
 * location. Unless the close shot is already current, it also plays the first timeline asset and
 * records the close shot. Listen and Unlisten register and remove both the zoom handler and the
 * marker manager's listeners, so they must be called in pairs.
 */
using Signal;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Survival.Map
{
    public partial class IslandsManager
    {
        public IslandsManager(TimelineAsset[] timelineAssets, PlayableDirector playableDirector, MapSignals.ZoomIn zoomIn,
            Dummy dummy, MarkerManager locations, LocationFactory factory)
        {
            Uid = "Islands";
            _timelineAssets = timelineAssets;
            _playableDirector = playableDirector;
            _zoomIn = zoomIn;
            _dummy = dummy;
            _locations = locations;
            // The panel list is filled once, here in the constructor.
            _panels.AddRange(factory.GetLocations());
        }

        public void Attach(Transform parent)
        {
            _panels.ForEach(panel => panel.Attach(parent));
        }

        public void Detach()
        {
            _panels.ForEach(panel => panel.Detach());
        }

        public void Listen()
        {
            _zoomIn.Listen(OnZoomIn);
            _locations.Listen();
        }

        public void Unlisten()
        {
            _zoomIn.Unlisten(OnZoomIn);
            _locations.Unlisten();
        }

        private void OnZoomIn(ILocation location)
        {
            // The dummy moves on every zoom-in, even when no timeline plays.
            _dummy.SetPosition(Find(location.Uid).GetPosition());
            // Repeated zoom-ins while already close only move the dummy, so the timeline plays
            // once per switch to close.
            if (_currentShot != CameraShot.Close)
            {
                // Hold keeps the director on the timeline's last frame after it ends.
                _playableDirector.Play(_timelineAssets[0], DirectorWrapMode.Hold);
                _currentShot = CameraShot.Close;
            }
        }
    }
}
