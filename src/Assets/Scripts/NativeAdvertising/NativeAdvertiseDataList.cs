/*
 * Serializable container holding an array of NativeAdvertiseData entries in the field List.
 */
using System;

namespace Acme.NativeAdvertising
{
    [Serializable]
    public class NativeAdvertiseDataList
    {
        public NativeAdvertiseData[] List;
    }
}
