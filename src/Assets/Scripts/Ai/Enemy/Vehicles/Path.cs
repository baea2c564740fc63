/*
 * Serializable waypoint list that is walked forward one index at a time, with a flag set on
 * reaching the last point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Ai.Vehicles
{
    [Serializable]
    public class Path
    {
        public List<Vector3> _points;

        private int _currenWayPoint = 0;

        private bool _endPath;

        public void Initialiaze()
        {
            _currenWayPoint = 0;
        }

        public Vector3 GetNextPoint()
        {
            // The index advances before the read, so point 0 is only returned through GetPoint.
            // With 4 points, the calls return indices 1, 2 and 3, and the third sets the end flag.
            _currenWayPoint++;
            _endPath = _currenWayPoint >= _points.Count - 1;
            return _points[_currenWayPoint];
        }

        public int GetCurrentPoint()
        {
            return _currenWayPoint;
        }

        public bool EndPath()
        {
            return _endPath;
        }

        public Vector3 GetPoint(int index)
        {
            return _points[index];
        }
    }
}
