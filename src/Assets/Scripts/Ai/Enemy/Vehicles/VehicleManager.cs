/*
 * Moves a vehicle GameObject along a Path using its VehicleMove component. Initialiaze runs first,
 * then passengers are registered, then StartMove hands them to VehicleMove, places the vehicle at
 * point 0 and starts a chain of moves. Each arrival callback fires VehicleArrivedToPoint with the
 * uid and point index, then either stops at the end of the path or moves to the next point. Pause,
 * resume and speed calls go straight to VehicleMove.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Ai.Components;
using Survival.Signals;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Survival.Ai.Vehicles
{
    public class VehicleManager
    {
        [Inject] private VehicleArrivedToPoint _arrivedToPoint;

        /// <summary>
        /// Holds a passenger GameObject with a RelativePlace vector, which is Vector3.zero when
        /// added through the one-argument SetPassenger.
        /// </summary>
        public class Passanger
        {
            public GameObject Obj;
            public Vector3 RelativePlace;

            public Passanger(GameObject obj, Vector3 relativePlace)
            {
                Obj = obj;
                RelativePlace = relativePlace;
            }
        }

        protected List<Passanger> _enemiesOnBoard;
        protected Path _path;
        protected GameObject _model;
        protected string _uid;

        protected VehicleMove _move;

        public void Initialiaze(string uid, GameObject model, Path path, float speed)
        {
            _move = model.GetComponent<VehicleMove>();
            _model = model;
            _path = path;
            _uid = uid;
            _move.Speed = speed;
            _enemiesOnBoard = new List<Passanger>();
        }

        public void SetPassenger(GameObject passenger, Vector3 relativePlace)
        {
            _enemiesOnBoard.Add(new Passanger(passenger, relativePlace));
        }

        public void SetPassenger(GameObject passenger)
        {
            SetPassenger(passenger, Vector3.zero);
        }

        public void RemoveAllPassengers()
        {
            _enemiesOnBoard.Clear();
        }

        public void RemovePassanger(GameObject enemy)
        {
            // SingleOrDefault throws if the same GameObject was added twice.
            var find = _enemiesOnBoard.SingleOrDefault(x => x.Obj == enemy);
            if (find != null)
                _enemiesOnBoard.Remove(find);
        }

        public void ChangeSpeed(float value)
        {
            _move.Speed = value;
        }

        public void SetSpeed(float value)
        {
            _move.Speed = value;
        }

        public void StartMove()
        {
            _move.Initialiaze(_enemiesOnBoard);
            _path.Initialiaze();
            _move.SetPosition(_path.GetPoint(0));

            NextPoint();
        }

        private void NextPoint()
        {
            _move.MoveTo(_path.GetNextPoint(), OnEndPoint);
        }

        private void OnEndPoint()
        {
            // With 3 points, the vehicle starts at point 0, arrives at point 1 and fires 1. It
            // then arrives at point 2, fires 2, finds EndPath true and stops.
            _arrivedToPoint.Fire(_uid, _path.GetCurrentPoint());

            if (_path.EndPath())
            {
                _move.Stop();
            }
            else
            {
                NextPoint();
            }
        }

        public void OnVehiclePause(float time)
        {
            Debug.Log("PAUSE");
            _move.Pause(time);
        }
        
        public void OnVehiclePause()
        {
            Debug.Log("PAUSE");
            _move.Pause();
        }

        public void OnVehicleResume()
        {
            _move.Resume();
        }

        public void DestroyManager()
        {
            // UnityEngine.Object.Destroy removes the vehicle model GameObject at the end of the
            // current frame.
            Object.Destroy(_model);
        }
    }
}
