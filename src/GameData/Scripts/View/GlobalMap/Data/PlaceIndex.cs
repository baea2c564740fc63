/*
 * Place identified by an Activities Index, used for islands. The Uid is serialized together with
 * the base open state and visit count.
 */
using System;
using Survival.Activities;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class PlaceIndex : PlaceBase
    {
        [UnityEngine.SerializeField] private Index _uid;

        public PlaceIndex(Index uid, bool open = true, int count = 0) : base (open, count)
        {
            _uid = uid;
        }

        public Index Uid
        {
            get { return _uid; }
        }
    }
}
