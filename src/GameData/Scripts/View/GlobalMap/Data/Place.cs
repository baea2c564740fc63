/*
 * Generic place whose Uid can be of any type. Unlike PlaceIndex and PlaceInt, it has no
 * Serializable attribute and its uid field is not marked for serialization.
 */
namespace Survival.GlobalMap.Data
{
    public class Place<T> : PlaceBase
    {
        private T _uid;

        public Place(T uid, bool open = true, int count = 0): base (open, count)
        {
            _uid = uid;
        }

        public T Uid
        {
            get { return _uid; }
        }
    }
}
