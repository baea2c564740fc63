/*
 * Damage view for the tutorial zombie: once the zombie can be looted it shows a pickup marker and
 * bobs the body up and down, and picking it up finishes the tutorial message and stops the
 * bobbing.
 */
using DG.Tweening;
using DW.ELEX2.General;
using Survival.Ai.Enemy;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ZombieAdamagable : BaseDamageableView
    {
        [Inject] private EventMessage _eventMessage;
        private bool _isFloat;

        public override void CreateMarkerForPickUp()
        {
            // Needs a model from SetModel for the marker id; without one it logs an error and does
            // nothing.
            if (_model == null)
            {
                Debug.LogError("Set Model for Set Marker");
                return;
            }

            // The marker is created once and then reused; its id is built the same way as the
            // enemy manager's uid, from model uid plus instance id.
            if (_markerForPickUp == null)
            {
                _markerForPickUp = new Markers.Models.Marker(_model.Uid + gameObject.GetInstanceID(),
                    "icon_loot_01",
                    transform.position,
                    6f,
                    new Color(39f / 255f, 167f / 255f, 5f / 255f),
                    new Color(39f / 255f, 167f / 255f, 5f / 255f),
                    true,
                    true,
                    true,
                    PickUp);
                _markerForPickUp.IsAlwaysSelect = true;
                _listenMarker.Fire(_markerForPickUp);
            }

            // Runs on every call, even when the marker already existed.
            ZombieFloat(0.03f, 1.5f);
            _eventMessage.Fire("Tutorial06.04", EventMessageType.Start);
        }

        private void ZombieFloat(float delta, float time)
        {
            // Moves by delta over time, then calls itself with the sign flipped, so the body bobs
            // 0.03 units up and down every 1.5 seconds until the tween is killed.
            transform.DOMove(transform.position + Vector3.up * delta, time)
                .OnComplete(() => { ZombieFloat(-delta, time); });
        }

        public override void OnPickup()
        {
            base.OnPickup();
            _eventMessage.Fire("Tutorial06.04", EventMessageType.Finish);
            // Kills the bobbing tween chain started by ZombieFloat.
            transform.DOKill();
        }
    }
}
