/*
 * Produces every result of an input-free recipe once per step, driven by time passed to Execute.
 * Progress accumulates elapsed time, whole Durations become steps, and CalculateSteps limits them
 * by the room in the output cells. SetOutput then writes count × amount of each result into its
 * cell and sends one analytics event naming each result and its quantity.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Containers.Models;
using Survival.Models;

namespace Manufactures
{
    public class Fabric : IManufacture
    {
        private readonly string _name;
        private readonly AnalyticsManager _analitics;
        
        private int _oldAmount;
        
        public Fabric(string name, AnalyticsManager analitics)
        {
            _name = name;
            _analitics = analitics;
		}

		public StationRecipe Recipe { get; set; }
		public Cell[] Input { get; set; }
		public Cell[] Output { get; set; }
		public LongEntry Progress { get; set; }
        
        public long Estimaged => Duration - Progress.Value;
        public float Percentage => (float) Progress.Value/Duration;
        public int Duration => Recipe != null ? Recipe.Duration : 0;

		/// <summary>
		/// s counts whole durations in Progress + delta. If that reaches the allowed steps, only
		/// those run and Progress is cleared. Otherwise s steps run and the remainder stays in
		/// Progress. Returns delta unchanged when no step fits.
		/// </summary>
		public int Execute(int delta)
		{
            var steps = CalculateSteps();
			if (steps > -1)
			{
                int s = (int)(delta + Progress.Value) / Recipe.Duration;
                if (s >= steps)
				{
                    Produce(steps);
                    Progress.Value = 0;
                    return steps * Recipe.Duration - (int)Progress.Value;
                }else
                {
                    if (s > 0)
                    {
                        Produce(s);
                        Progress.Value = (delta + Progress.Value) % (s * Recipe.Duration);
                        return s * Recipe.Duration - (int)Progress.Value;
                    }
                    else
                        Progress.Value += delta;
				}
			}
			return delta;
		}
        
        private void Produce(int count)
        {
            SetOutput(count);
        }

        public int CalculateSteps()
        {
			if (Recipe == null)
				return -1;

            var stepsResult = new int[Recipe.Result.Length];
            var usedEmpty = 0;

			for (var i = 0; i < Recipe.Result.Length; i++)
			{
                var result = Recipe.Result[i];
				var o = GetOutputOrEmpty(result.Thing.Uid);
				if(o == null)
					return -1;
				// GetOutputOrEmpty hands the same first empty cell to every result lacking a
				// matching cell, so usedEmpty counts those results and fails once they outnumber
				// the empty cells. Example: two new results and one empty cell give usedEmpty 2 >
				// 1, so -1.
				if(o.IsEmpty() && ++usedEmpty > Output.Count(f => f.IsEmpty()))
					return -1;

                var q = o.Quantity + result.Amount;
				if(q > result.Item.StackSize)
                    return -1;

                // Room left divided by the per-step amount, e.g. stack 10, quantity 4, amount 3
                // gives 2 steps; the minimum across results is returned.
                var fit = result.Item.StackSize - o.Quantity;
                var steps = fit / result.Amount;
                    
                stepsResult[i] = steps;
			}

            return stepsResult.Min();
		}

        public void Reset()
        {
            Progress.Value = 0;
        }

        public bool RecipeIsActual()
        {
            return Recipe != null;
        }

        private void SetOutput(int count)
        {
            if(count < 1)
                return;

            var eventParams = new Dictionary<string, object>
            {
                {"name", _name}
            };

            var eventParamIndex = 1;
            foreach (var result in Recipe.Result)
            {
                // After a result fills an empty cell that cell is no longer empty, so the next new
                // result lands in the following empty cell, matching the slots CalculateSteps
                // counted.
                var o = GetOutputOrEmpty(result.Thing.Uid);
                var amount = count * result.Amount;
                if(o.IsEmpty())
                    o.Set(result.Item, amount);
                else
                    o.Add(amount);
				
                eventParams.Add("item"+eventParamIndex, result.Item.Uid.Uid);
                eventParams.Add("quantity"+eventParamIndex++, amount.ToString());
            }
			
            _analitics.Event("game.craft.item.station", eventParams);
        }
        
        private Cell GetOutput(string uid)
        {
            return Output.FirstOrDefault(f => !f.IsEmpty() && f.Thing.Uid.Uid == uid);
        }
        
        private Cell GetOutputOrEmpty(string uid)
        {
            var result =  Output.FirstOrDefault(f => !f.IsEmpty() && f.Thing.Uid.Uid == uid);
            if (result == null)
            {
                result = Output.FirstOrDefault(f => f.IsEmpty());
            }
            return result;
        }
    }
}
