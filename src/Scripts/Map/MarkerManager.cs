/*
 * Builds and drives the location markers. The constructor walks the location database once. For
 * each entry it creates an ILocation through the factory and a marker prefab instance, in the same
 * order, and places the marker above its location. Listen routes LookAt signals and marker button
 * clicks into OnMarker, which fires ZoomIn for the matching location only while the markers are
 * shown. Focus fires ZoomIn without that check.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Helpers;
using Installers;
using UnityEngine;

namespace Survival.Map
{
    public class MarkerManager : IMap, IPanel
    {
        private readonly LocationsDb _dataBase;
        private readonly LocationsView _view;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly MapSignals.LookAt _lookAt;
        private readonly LocationFactory _factory;
        private readonly List<MarkerView> _markers = new List<MarkerView>();

        private List<ILocation> _locations = new List<ILocation>();
        private Camera _markerCamera;
        private bool _initialized, _isMarkerVisible = true;
        private object _panels;

        public MarkerManager(LocationsDb dataBase, LocationsView view, MapSignals.ZoomIn zoomIn, MapSignals.LookAt lookAt,
            LocationFactory factory)
        {
            _dataBase = dataBase;
            _view = view;
            _zoomIn = zoomIn;
            _lookAt = lookAt;
            _factory = factory;

            foreach (var locationView in _dataBase.Locations)
            {
                var location = _factory.Create(locationView.Uid);

                _locations.Add(location);

                var marker = Object.Instantiate(_dataBase.MarkerPrefab);
                _markers.Add(marker);

                marker.Set(location);
                marker.Activate();
                marker.Show(true);
                marker.SetIcon(locationView.MarkerSprite);
                // Each marker's Canvas renders through the main camera found at construction time.
                marker.GetComponent<Canvas>().worldCamera = Camera.main;

                marker.transform.SetAsLastSibling();
            }
        }

        public string Uid => "Locations";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {    
            _lookAt.Listen(OnMarker);
            _view.Listen(OnMarker, _markers);
        }

        public void Unlisten()
        {
            _lookAt.Unlisten(OnMarker);
            _view.Unlisten();
        }

        public void ShowMarkers(bool state)
        {
            // MapManager sets this false on zoom-in and true on zoom-out, and OnMarker reads it.
            _isMarkerVisible = state;
            _view.ShowMarkers(state);
        }

        private void OnMarker(string uid)
        {
            if (!_isMarkerVisible)
            {
                return;
            }

            // Find returns null when no location has this uid, and that null is what the signal
            // carries.
            _zoomIn.Fire(_locations.Find(f => f.Uid == uid));
        }

        public void Focus(string uid)
        {
            _zoomIn.Fire(_locations.Find(f => f.Uid == uid));
        }
    }
}
