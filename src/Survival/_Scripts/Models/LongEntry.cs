/*
 * A serializable pairing of a string key with a long value.
 */
using System;

namespace Survival.Models
{
    [Serializable]
    public class LongEntry
    {
        public string Key;
        public long Value;
    }
}
