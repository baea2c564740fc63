/*
 * An immutable trip between two ints with a float progress.
 */
namespace Survival.GlobalMap.Data
{
    public class TripModel
    {
        public readonly int Start;
        public readonly int End;
        public readonly float Progress;

        public TripModel(int start, int end, float progress)
        {
            Start = start;
            End = end;
            Progress = progress;
        }

        /// <summary>
        /// A trip anchored at one point: start and end are both the anchor, and progress is 1.
        /// </summary>
        public TripModel(int anchor) : this(anchor, anchor, 1f)
        {
        }
    }
}
