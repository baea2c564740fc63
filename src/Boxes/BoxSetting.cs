/*
 * A serializable box entry: a Uid and its list of costs, empty by default.
 */
using System;

namespace Boxes
{
    [Serializable]
    public class BoxSetting
    {
        public string Uid;
        public int[] Costs = new int[0];
    }
}
