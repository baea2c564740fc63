/*
 * Place identified by a plain int, used for anchors and regions. The Uid is serialized together
 * with the base state.
 */
using System;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class PlaceInt : PlaceBase
    {
        [UnityEngine.SerializeField] private int _uid;

        public PlaceInt(int uid, bool open = true, int count = 0): base (open, count)
        {
            _uid = uid;
        }

        public int Uid
        {
            get { return _uid; }
        }
    }
}
