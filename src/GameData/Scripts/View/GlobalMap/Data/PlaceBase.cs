/*
 * Holds the open flag and visit count shared by every place type. Both fields are serialized and
 * protected, so subclasses persist them alongside their own Uid. A place can only be unlocked
 * here: nothing sets it back to closed or lowers the count.
 */
using System;
using Survival.GlobalMap.Data.Interfaces;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class PlaceBase : IPlace, IVisit
    {
        [UnityEngine.SerializeField] protected bool _open;
        [UnityEngine.SerializeField] protected int _visitCount;

        public PlaceBase(bool open = true, int count = 0)
        {
            _open = open;
            _visitCount = count;
        }

        public bool Open
        {
            get { return _open; }
        }

        public int VisitCount
        {
            get { return _visitCount; }
        }

        /// <summary>
        /// Counts a visit only while open, and returns the open flag so callers learn whether the
        /// visit succeeded.
        /// </summary>
        public bool Visit()
        {
            if (_open)
            {
                _visitCount++;
            }

            return _open;
        }

        public void Unlock()
        {
            _open = true;
        }
    }
}
