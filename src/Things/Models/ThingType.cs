/*
 * Wraps an item id string with value semantics: ==, Equals and the hash all follow Uid. A string
 * converts implicitly, with null staying null, so code can compare a ThingType straight to an id
 * string.
 */
using System;

namespace Things.Models
{
    [Serializable]
    public class ThingType
    {
        public string Uid;

        public ThingType()
        {
        }

        public ThingType(string uid)
        {
            Uid = uid;
        }

        public static implicit operator ThingType(string uid)
        {
            return uid == null ? null : new ThingType(uid);
        }

        public static bool operator ==(ThingType a, ThingType b)
        {
            // Two nulls match, but a null never matches an instance, even one whose Uid is null.
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Uid == b.Uid);
        }

        public static bool operator !=(ThingType a, ThingType b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is ThingType other && other.Uid == Uid;
        }

        public override int GetHashCode()
        {
            return Uid == null ? 0 : Uid.GetHashCode();
        }

        public override string ToString()
        {
            return Uid;
        }
    }
}
