/*
 * Base view for damageable objects: it exposes the transform that health bars and markers attach
 * to, and it manages a pickup marker for loot. CreateMarkerForPickUp registers the marker through
 * a signal, LateUpdate rescales and moves it each frame by player distance, and OnPickup
 * unregisters it. The marker's action fires the pickup signal with this object's
 * DropContainerComponent. SetModel supplies the uid used in the marker id.
 */
using DamageSystem.Interfaces;
using DG.Tweening;
using DropContainers01;
using Installers;
using Markers.Models;
using Markers.Signals;
using Survival.Ai.Enemy.Models;
using Survival.Views;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Color = UnityEngine.Color;

namespace DamageSystem
{
    public class DamageView : MonoBehaviour, IDamageView
    {
        /// <summary>
        /// Distance band for the marker: at or below minDistance it uses maxScale and minDelta, at
        /// or beyond maxDistance it uses minScale and maxDelta, and it is linear in between.
        /// pickupMarkerRiseUnderCorpse scales the vertical offset.
        /// </summary>
        [System.Serializable]
        public class MarkerSettings
        {
            public Transform view;
            public float minDistance = 5;
            public float maxDistance = 10;
            public float minScale = 0.5f;
            public float maxScale = 1;
            public float minDelta = 0;
            public float maxDelta = 1;
            public float pickupMarkerRiseUnderCorpse = 1;
        }
        [SerializeField] protected MarkerSettings _marker;
        [SerializeField] private AudioClip _getDamageSound;

        [Inject] protected ListenMarker _listenMarker;
        [Inject] protected UnlistenMarker _unlistenMarker;
        [Inject] protected Movement _player;
        [Inject] protected OnPickupDropContainer _onPickupDropContainer;

        protected Markers.Models.Marker _markerForPickUp;
        
        protected EnemyModel _model;

        private AudioSource _audio;
        
        public virtual void OnDamage()
        {
        }

        /// <summary>
        /// Falls back to this object's transform only when _marker itself is null. A set _marker
        /// with an empty view returns null, which HealthBarManager replaces with the object's
        /// transform.
        /// </summary>
        public Transform ViewDamage
        {
            get
            {
                try
                {
                    return _marker.view;
                }
                catch (System.NullReferenceException e)
                {
                    Debug.LogError("[DamageView] can't find Marker.View in prefab\ndo _marker.view = transform");
                    Debug.LogError(e.Message);
                    Debug.LogError(e.StackTrace);
                    return this.transform;
                }
            }
        }

        /// <summary>
        /// The AudioSource is looked up once and kept; without one, the clip is skipped.
        /// </summary>
        void PlaySound(AudioClip clip)
        {
            if (_audio == null)
                _audio = GetComponent<AudioSource>();
            if (_audio != null)
                _audio.PlayOneShot(clip);
        }

        /// <summary>
        /// Marker action: hands this object's DropContainerComponent to the pickup signal, and logs
        /// and stops if either is missing.
        /// </summary>
        protected void PickUp()
        {
            if (this == null || gameObject == null)
                return;
            
            var dropContainer = gameObject.GetComponent<DropContainerComponent>();
            if (dropContainer == null)
            {
                Debug.LogErrorFormat("[{0}] can't find DropContainerComponent in {1}", this.GetType(), this.name);
                return;
            }
            
            if (_onPickupDropContainer == null)
            {
                Debug.LogErrorFormat("[{0}] _onPickupDropContainer == null in {1}", this.GetType(), this.name);
                return;
            }

            _onPickupDropContainer.Fire(dropContainer);
        }

        public void SetModel(EnemyModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Creates at most one marker; calls while one exists do nothing. The id joins the model
        /// uid, or "null", with the instance id, so several objects of one model get distinct
        /// markers.
        /// </summary>
        public virtual void CreateMarkerForPickUp()
        {
            if (_model == null)
            {
                Debug.Log("Set null model for pickup Marker");
            }

            var uid = _model == null ? "null" : _model.Uid;
            if (_markerForPickUp == null)
            {
                _markerForPickUp = new Markers.Models.Marker(uid + gameObject.GetInstanceID(), "icon_box", transform.position, 7f, new Color(39f/255f, 167f/255f, 5f/255f, 1f), new Color(39f/255f, 167f/255f, 5f/255f, 1f), true, true, true, PickUp);
                _listenMarker.Fire(_markerForPickUp);
            }
        }

        public virtual void OnPickup()
        {
            if (_markerForPickUp != null)
            {
                _unlistenMarker.Fire(_markerForPickUp);
                _markerForPickUp = null;
            }
        }

        /// <summary>
        /// Sinks the object only when no collider on those three layers lies within 0.3 units. It
        /// then moves to y = -0.4 over 2.5 seconds and starts bobbing.
        /// </summary>
        public void DrownShallowly()
        {
            var colliders = Physics.OverlapSphere(transform.position, 0.3f, LayerMask.GetMask(new string[] {"Foundation", "Station", "Default"}));
            if (colliders.Length == 0)
            {
                transform.DOMoveY(-0.4f, 2.5f).OnComplete(() =>
                {
                    Float(0.03f, 1.5f);
                });
            }
        }

        /// <summary>
        /// Each tween reverses the offset on completion, so the object alternates 0.03 up and down
        /// every 1.5 seconds indefinitely.
        /// </summary>
        private void Float(float delta, float time)
        {
            transform.DOMove(transform.position + Vector3.up * delta, time).OnComplete(() =>
            {
                Float(-delta, time);
            });
        }

        protected virtual void LateUpdate()
        {
            ScaleMarker(_markerForPickUp, new Vector3(0, _marker.pickupMarkerRiseUnderCorpse, 0));
        }

        /// <summary>
        /// Worked with the defaults (distances 5 and 10, scales 0.5 and 1, deltas 0 and 1): at 7.5
        /// units the formulas give scale 0.75 and delta 0.5, so a rise of 1 places the marker 0.5
        /// above ViewDamage.
        /// </summary>
        protected void ScaleMarker(Markers.Models.Marker marker, Vector3 up)
        {
            if (marker != null)
            {
                var distance = Vector3.Distance(_player.Position, transform.position);
                float scale;
                float delta;
                if (distance <= _marker.minDistance)
                {
                    scale = _marker.maxScale;
                    delta = _marker.minDelta;
                }
                else if (distance >= _marker.maxDistance)
                {
                    scale = _marker.minScale;
                    delta = _marker.maxDelta;
                }
                else
                {
                    scale = (-(_marker.minScale - _marker.maxScale) * distance - (_marker.maxDistance * _marker.maxScale - _marker.minDistance * _marker.minScale)) / (_marker.minDistance - _marker.maxDistance);
                    delta = (-(_marker.maxDelta - _marker.minDelta) * distance - (_marker.maxDistance * _marker.minDelta - _marker.minDistance * _marker.maxDelta)) / (_marker.minDistance - _marker.maxDistance);
                }

                marker.Scale = scale;
                marker.Position = ViewDamage.position + up * delta;
            }
        }
    }
}
