/*
 * Holds the references the islands panel uses: camera shot, timelines, director, dummy, player
 * data, camera rig and markers. It also holds the list of map locations, and Find picks one of
 * them by its Uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Joys;
using Survival.Controllers;
using Survival.Map.Locations;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;
using Signal;

namespace Survival.Map
{
    public partial class IslandsManager : IPanel
    {
        public string Uid { get; private set; }

        private CameraShot _currentShot;
        private readonly TimelineAsset[] _timelineAssets;
        private readonly PlayableDirector _playableDirector;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly Dummy _dummy;
        private readonly PlayerManager _playerManager;
        private readonly JoysPlayer _joys;
        private readonly MarkerManager _locations;

        private readonly List<ILocation> _panels = new List<ILocation>();

        private ILocation Find(string search)
        {
            // Enumerable.Single throws when no location or more than one location has the given
            // Uid, so the Uids in _panels must be unique and present.
            return _panels.Single(x => x.Uid == search);
        }
    }
}
