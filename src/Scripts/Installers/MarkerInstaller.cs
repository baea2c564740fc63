/*
 * Turns a list of drop containers into markers. Each container gets a marker keyed by its
 * GameObject instance id, which is announced through ListenMarker and kept in a list. When the
 * container is destroyed, the marker is withdrawn through UnlistenMarker and removed from the
 * list. GetMarkerIndex maps a container back to its marker's current position in that list.
 */
using System.Collections.Generic;
using Markers.Models;
using Markers.Signals;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class MarkerInstaller : IInitializable
    {
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private readonly List<Marker> _markers = new List<Marker>();

        public MarkerInstaller(
            ListenMarker listenMarker,
            UnlistenMarker unlistenMarker,
            OnPickupDropContainer onPickupDropContainer)
        {
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _onPickupDropContainer = onPickupDropContainer;
        }

        public void Initialize()
        {
        }

        public void CreateMarkers(List<DropContainers01.DropContainerComponent> pickables, bool withArrow)
        {
            const int supportSize = 5;
            
            for (var i = 0; i < pickables.Count; i++)
            {
                var obj = pickables[i].gameObject;
                // index copies i because the lambda below would otherwise share the single loop
                // variable and read its final value when it runs.
                var index = i;
                var marker = new Marker
                (
                    obj.GetInstanceID().ToString(),
                    "icon_box",
                    obj.transform.position + Vector3.up * 0.5f,
                    supportSize, Color.white,
                    Color.white,
                    false,
                    true,
                    false,
                    () => { _onPickupDropContainer.Fire(pickables[index]); }
                );

                // Arrow markers get support ids numbered from 1: the first container gets
                // TutorialDrop1, the third TutorialDrop3.
                if (withArrow)
                {
                    marker.WithArrow = true;
                    marker.ArrowSize = 1f;
                    marker.SupportUid = "TutorialDrop" + (i + 1);
                }
                
                _listenMarker.Fire(marker);
                _markers.Add(marker);

                // Subscribed once per container; destroying the container both withdraws the
                // marker and shrinks the list.
                pickables[i].OnDestroy += () =>
                {
                    _unlistenMarker.Fire(marker);
                    _markers.Remove(marker);
                };
            }
        }

        /// <summary>
        /// Returns -1 when no marker carries this container's id. Positions shift as containers are
        /// destroyed: with markers A, B and C, destroying A moves B from position 1 to 0.
        /// </summary>
        public int GetMarkerIndex(DropContainers01.DropContainerComponent drop)
        {
            if (_markers == null)
            {
                return -1;
            }
            
            var marker = _markers.Find(x => x.Uid == drop.gameObject.GetInstanceID().ToString());
            
            if (marker == null)
            {
                return -1;
            }
            
            return _markers.IndexOf(marker);
        }
        
        /// <summary>
        /// Withdraws every marker still tracked through UnlistenMarker and leaves the list itself
        /// unchanged.
        /// </summary>
        private void Dispose()
        {
            for (int i = 0; i < _markers.Count; i++)
            {
                _unlistenMarker.Fire(_markers[i]);
            }
        }
    }
}
