/*
 * Serializable record holding one string field and two integer fields.
 */
using System;

namespace Containers.Models
{
    [Serializable]
    public class CellData
    {
        public string T;
        public int Q;
        public int D;
    }
}
