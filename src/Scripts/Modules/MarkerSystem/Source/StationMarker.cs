/*
 * Marker tied to a station instance, whose data entries supply the bubble timer in the HUD view.
 * The constructor resets MarkerType to Default, so a caller that wants a timer bubble must set
 * Bubble afterwards.
 */
#region

using System;
using Other.POIController;
using Survival.Models;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion


namespace Markers.Models
{
    public class StationMarker : Marker
    {
        #region Variables

        public StationInstance Instance;

        #endregion

        public StationMarker(string uid, string icon, Vector3 position, float drawDistance, bool less,
            bool isAlwaysVisible, bool isPulse, Action onClick, StationInstance instance) : base(uid, icon, position,
            drawDistance, less, isAlwaysVisible, isPulse, onClick)
        {
            Instance = instance;
            MarkerType = Type.Default;
        }
    }
}
