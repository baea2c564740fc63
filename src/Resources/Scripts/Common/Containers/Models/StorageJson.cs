/*
 * Serializable record pairing a storage uid with a cell-data array whose slots start null.
 */
using System;

namespace Containers.Models
{
    [Serializable]
    public class StorageJson
    {
        public string U;
        public CellData[] C;

        public StorageJson(string uid, int length)
        {
            U = uid;
            C = new CellData[length];
        }
    }
}
