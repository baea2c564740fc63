/*
 * A pickable object identified by uid lists item entries, each with its own uid, count and special
 * flag.
 */
using System.Collections.Generic;

namespace Survival
{
	public interface IItemEntry
	{
        string  Uid     { get; }
        int     Count   { get; }
        bool    Special { get; }
    }

    public interface IPickable
    {
        string                       Uid     { get; }
        bool                         Special { get; }

        IEnumerable<IItemEntry> GetEntries();
    }
}
