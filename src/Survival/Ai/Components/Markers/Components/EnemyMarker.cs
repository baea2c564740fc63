/*
 * Creates a map marker for an enemy, keeps its scale and height in step with the player's
 * distance, and removes it on request. Initialize registers the marker through the ListenMarker
 * signal, with a tap action that asks the UIGameWorldRaycast to attack this object's Mortal.
 * LateUpdate rescales the marker every frame until DestroyMarker unregisters it.
 */
using DamageSystem;
using Markers.Models;
using Markers.Signals;
using Survival.Ai.Components.Behaviour;
using Survival.Views;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components
{
    public class EnemyMarker : MonoBehaviour
    {
        [SerializeField]
        protected DamageView.MarkerSettings _markerSettings;
        [SerializeField]
        private bool _pulse;
        [Inject]
        protected ListenMarker _listenMarker;
        [Inject]
        protected UnlistenMarker _unlistenMarker;
        [Inject]
        protected Movement _player;
        private Marker _marker;
        protected UIGameWorldRaycast _caster;
        private Mortal _mortal;

        public void Initialize(string uid, string icon)
        {
            _caster = FindObjectOfType<UIGameWorldRaycast>();
            _mortal = GetComponent<Mortal>();
            // The instance id keeps marker ids distinct between enemies that share a uid.
            _marker = new Marker(uid + gameObject.GetInstanceID(), icon, transform.position, 15f,
                new Color(0.83137255f, 0.09411765f, 0.09411765f), new Color(0.83137255f, 0.09411765f, 0.09411765f),
                _pulse,
                true, false, DelegateMethodInk)
            {
                NewRomb = "Romb"
            };

            _listenMarker.Fire(_marker);
        }

        private void DelegateMethodInk()
        {
            _caster.AttackEnemy(_mortal);
        }

        public void DestroyMarker()
        {
            // Nulling the marker makes repeat calls do nothing and stops the scaling in
            // LateUpdate.
            if (_marker != null)
            {
                _unlistenMarker.Fire(_marker);
                _marker = null;
            }
        }

        private void LateUpdate()
        {
            ScaleMarker(_marker, Vector3.up);
        }

        protected void ScaleMarker(Marker marker, Vector3 up)
        {
            if (marker == null)
            {
                return;
            }

            var distance = Vector3.Distance(_player.Position, transform.position);
            float scale;
            float liftY;

            // Nearer than minDistance uses the largest scale and smallest lift; beyond maxDistance
            // it uses the smallest scale and largest lift.
            if (distance <= _markerSettings.minDistance)
            {
                scale = _markerSettings.maxScale;
                liftY = _markerSettings.minDelta;
            }
            else if (distance >= _markerSettings.maxDistance)
            {
                scale = _markerSettings.minScale;
                liftY = _markerSettings.maxDelta;
            }
            else
            {
                // Interpolates linearly between the two ends. With minDistance 5, maxDistance 25
                // and scales 1 and 0.5, distance 15 gives (7.5 - 25 + 2.5) / -20 = 0.75.
                scale = (-(_markerSettings.minScale - _markerSettings.maxScale) * distance
                         - _markerSettings.maxDistance * _markerSettings.maxScale
                         + _markerSettings.minDistance * _markerSettings.minScale) /
                        (_markerSettings.minDistance - _markerSettings.maxDistance);
                // Same interpolation for the lift, from minDelta when near to maxDelta when far.
                liftY = (-(_markerSettings.maxDelta - _markerSettings.minDelta) * distance
                         - _markerSettings.maxDistance * _markerSettings.minDelta
                         + _markerSettings.minDistance * _markerSettings.maxDelta) /
                        (_markerSettings.minDistance - _markerSettings.maxDistance);
            }

            marker.Scale = scale;
            // The marker is placed above the settings' view transform, not above this transform.
            marker.Position = _markerSettings.view.position + up * liftY;
        }
    }
}
