/*
 * Serializable integer range. Random adds 1 to Max because Unity's integer Range excludes its
 * upper bound, so 1..3 yields 1, 2 or 3.
 */
using System;
using Random = UnityEngine.Random;

namespace Survival.Helpers
{
	[Serializable]
	public class Range
	{
		public int Min;
		public int Max;

		public Range(int min, int max)
		{
			Min = min;
			Max = max;
		}
		
		public int Random()
		{
			return UnityEngine.Random.Range(Min, Max + 1);
		}

		public Range Clone()
		{
			return new Range(Min, Max);
		}
	}
}
