/*
 * Tracks a fuel cell and a stored calorie count: Consume takes delta from the stored calories and
 * returns how much it could actually supply.
 */
using Containers.Models;
using Survival.Models;
using UnityEngine;

namespace Manufactures
{
    public class Heat
    {
        public LongEntry CalloriesOld;
        public LongEntry Callories;
        public Cell Input;
        
        public int Amount => Input.Quantity * Calorific + (int)Callories.Value;
		public float Percentage
		{
			get
			{
                var calorific = Calorific;
				if (calorific == 0) return 0f;
                return (float)Callories.Value / calorific;
			}
		}
		/// <summary>
		/// Calorific is the constant 0, so Amount equals the stored calories and Percentage returns
		/// 0.
		/// </summary>
		public int Calorific => 0;

		public int Consume(int delta)
		{
			if (Callories.Value > delta)
			{
                Callories.Value -= delta;
                return delta;
			}

			// With Calorific 0, a shortfall drains what is stored and returns that smaller amount,
			// e.g. 15 stored and delta 20 returns 15; equal values return the whole delta.
			if (Calorific == 0)
			{
                var s = (int)Callories.Value;
                Callories.Value = 0;
                return s;
			}

			var amount = Amount;
			if (amount > delta)
			{
                var reminder = amount - delta;
                var calorific = UnityEngine.Mathf.Max(Calorific, 1);
				if (reminder >= Calorific) {
                    Input.Set(Input.Thing, reminder / Calorific);
					if (Input.Quantity == 0)
                        Input.Reset();
                }
                else
                    Input.Reset();

				Callories.Value = reminder % calorific;
                return delta;
			}

            Input.Reset();
            Callories.Value = 0;
			return delta;
		}
	}
}
