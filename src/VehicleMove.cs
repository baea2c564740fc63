/*
 * Moves a vehicle with DOTween tweens and carries its passengers along. While the state is Move,
 * LateUpdate places each passenger at the vehicle position plus its relative offset. Initialiaze
 * must run first to set the passenger list and the Stop state. Pause freezes tweens, optionally
 * for a set time that LateUpdate ends by calling Resume. A MoveTo requested while paused is stored
 * and started on Resume.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.Signals;
using UnityEngine;

namespace Survival.Ai.Vehicles
{
    public class VehicleMove : MonoBehaviour
    {
        public enum TypeVehicleMovement
        {
            Move,
            Stop,
            Pause
        }

        [HideInInspector]
        public float Speed;

        private List<VehicleManager.Passanger> _passangers;
        private float _pauseTime;
        private TypeVehicleMovement _process;
        private Vector3 _pausePoint;
        private Action _pauseOnEnd;
        private bool _needPauseNextMove;

        public void Initialiaze(List<VehicleManager.Passanger> passangers)
        {
            _passangers = passangers;
            _process = TypeVehicleMovement.Stop;
        }

        public void SetPosition(Vector3 point)
        {
            transform.position = point;
        }

        public void MoveTo(Vector3 point, Action OnEndMove)
        {
            if (_process == TypeVehicleMovement.Pause)
            {
                _needPauseNextMove = true;
                _pausePoint = point;
                _pauseOnEnd = OnEndMove;
                return;
            }

            _process = TypeVehicleMovement.Move;

            var distance = (point - transform.position).magnitude;
            // The duration is distance divided by Speed; 10 units at Speed 5 takes 2 s. Speed must
            // be nonzero.
            var time = distance / Speed;

            // OnEndMove.Invoke is bound here, so OnEndMove must be non-null.
            transform.DOMove(point, time).OnComplete(OnEndMove.Invoke);
            
            // A target below y zero also shrinks the vehicle to 0.1 scale over the first half of
            // the move.
            if (point.y < 0)
                transform.DOScale(0.1f, time/2);
        }

        public void LookAt(Vector3 point)
        {
            var distance = (point - transform.position).magnitude;
            var time = distance / Speed;

            transform.DOLookAt(point, time);
        }

        private void LateUpdate()
        {
            // A timed pause ends here once Time.time passes the stored end. _pauseTime is zeroed
            // first so that Resume's check passes.
            if (_pauseTime != 0)
            {
                if (_pauseTime > Time.time)
                    return;

                _pauseTime = 0;
                Resume();
            }


            // Passengers are moved only while the state is Move.
            if (_process == TypeVehicleMovement.Pause ||
                _process == TypeVehicleMovement.Stop ||
                _passangers == null)
                return;

            foreach (var passanger in _passangers)
                if (passanger != null && passanger.Obj != null)
                {
                    passanger.Obj.transform.position = transform.position + passanger.RelativePlace;
                }
        }

        public void Stop()
        {
            // Unity's overloaded null check is true once the component is destroyed, so calls on a
            // destroyed vehicle do nothing.
            if(this == null || gameObject == null )
                return;
            
            transform.DOKill();
            _process = TypeVehicleMovement.Stop;
        }

        public void Pause()
        {
            if(this == null || gameObject == null )
                return;
            
            transform.DOPause();
            _process = TypeVehicleMovement.Pause;
        }

        public void Pause(float time)
        {
            Pause();
            Debug.Log("time for paus=" + time);
            // Example: a time of 3 at Time.time 10 sets the end to 13.
            _pauseTime = time + Time.time;
        }

        public void Resume()
        {
            if(this == null || gameObject == null )
                return;
            
            // A timed pause is left only through LateUpdate, which zeroes _pauseTime, so an
            // outside Resume during it does nothing.
            if (_process == TypeVehicleMovement.Pause && _pauseTime == 0)
            {
                transform.DOPlay();
                _process = TypeVehicleMovement.Move;

                // The stored move starts right after resuming. MoveTo then runs with _process
                // already Move, so the move isn't stored again.
                if (_needPauseNextMove)
                {
                    MoveTo(_pausePoint, _pauseOnEnd);
                    _needPauseNextMove = false;
                }
            }
        }
    }
}
