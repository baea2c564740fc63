/*
 * Panel that wires a set of marker views to one callback and shows or hides them together.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using UnityEngine;

namespace Survival.Map
{
    public class LocationsView : AbstractPanel
    {
        private List<MarkerView> _markers;
        
        
        public void Listen(Action<string> onMarker, List<MarkerView> markers)
        {
            // The list is kept so that Unlisten and ShowMarkers work on the same markers. Calling
            // either one before Listen hits a null list.
            _markers = markers;

            foreach (var marker in _markers)
            {
                // Every marker gets the same onMarker callback, which takes a string.
                marker.Listen(onMarker);
            }
        }

        public override void Unlisten()
        {
            foreach (var marker in _markers)
            {
                marker.Unlisten();
            }
        }

        public void ShowMarkers(bool state)
        {
            foreach (var marker in _markers)
            {
                marker.Show(state);
            }
        }
    }
}
