/*
 * Turns recipe inputs into outputs over time. Execute accumulates elapsed time in Progress, and
 * CalculateSteps finds how many steps both the input cells and the output room allow. Produce
 * removes count × consume amount from inputs, then writes count × result amount to outputs. Each
 * stored result goes to the onCraft callback, and all of them together form one analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Containers.Models;
using Survival.Models;

namespace Manufactures
{
	public class Manufacture : IManufacture
	{
        private readonly string _name;
		private readonly AnalyticsManager _analitics;
        private readonly Action<string, int> _onCraft;

		private int _oldAmount;

        public Manufacture(string name, AnalyticsManager analitics, Action<string,int> onCraft)
		{
			_name = name;
			_analitics = analitics;
			_onCraft = onCraft;
		}
		public long Estimaged => Duration - Progress.Value;
		public float Percentage => (float) Progress.Value/Duration;
		public int Duration => Recipe != null ? Recipe.Duration : 0;
		public StationRecipe Recipe { get; set; }
		public Cell[] Input { get; set; }
		public Cell[] Output { get; set; }
		public LongEntry Progress { get; set; }

		private bool IsInputActual
		{
			get
			{
                foreach (var consume in Recipe.Consume)
                {
                    var input = GetInput(consume.Thing.Uid);
                    if (input == null)
                        return false;

                    if (input.Quantity < consume.Amount)
                        return false;
                }

				return true;
			}
		}

		/// <summary>
		/// Results with no matching non-empty cell are skipped, so only cells already holding a
		/// result can make this false.
		/// </summary>
		private bool IsOtputFit
		{
			get
			{
                foreach (var result in Recipe.Result)
                {
                    var o = GetOutput(result.Thing.Uid);
					if(o == null)
						continue;
					
                    var q = o.Quantity + result.Amount;
					if(q > result.Item.StackSize)
						return false;
                }

				return true;
			}
        }

		/// <summary>
		/// Example with Duration 10, Progress 0, delta 35: s = 3. If only 2 steps are allowed, 2
		/// run, Progress resets and 20 is returned. If 5 are allowed, 3 run, Progress becomes 35 %
		/// 30 = 5 and 25 is returned.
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
            // Inputs are taken before outputs are added; CalculateSteps has already checked that
            // every input covers count steps.
            RemoveInput(count);
            SetOutput(count);
		}

		private bool IsActual()
		{
			return IsInputActual && IsOtputFit;
		}

		public int CalculateSteps()
		{   
            var stepsProducing = new int[Recipe.Consume.Length];
            var stepsResult = new List<int>();
            var usedEmpty = 0;

			for (var i = 0; i < Recipe.Consume.Length; i++)
			{
                var consume = Recipe.Consume[i];
                var input = GetInput(consume.Thing.Uid);
                if(input == null)
					return -1;
				
                if(input.Quantity < consume.Amount)
                    return -1;
				
                // Integer division gives how many full steps this input covers, e.g. 7 held and 2
                // per step gives 3.
                stepsProducing[i] = input.Quantity / consume.Amount;
			}
			
			for (var i = 0; i < Recipe.Result.Length; i++)
			{
				var result = Recipe.Result[i];
                var o = GetOutputOrEmpty(result.Thing.Uid);
                if(o == null)
					return -1;
				// Counts results that need a fresh empty cell, since GetOutputOrEmpty returns the
				// same first empty cell for each of them; gives -1 once they exceed the empty
				// cells available.
				if(o.IsEmpty() && ++usedEmpty > Output.Count(f => f.IsEmpty()))
					return -1;
				
                var q = o.Quantity + result.Amount;
				if(q > result.Item.StackSize)
                    return -1;
				
                var fit = result.Item.StackSize - o.Quantity;
                // One candidate per input: result.Amount × that input's steps, capped by the steps
                // the free room allows. Example: amount 1, 3 input steps and room 6 give min(3, 6)
                // = 3.
                foreach (var step in stepsProducing)
                {
                    var steps = fit / result.Amount;
                    var result_step = UnityEngine.Mathf.Min(result.Amount * step, steps);
                    stepsResult.Add(result_step);
                }
			}

            var producingMin = stepsProducing.Min();
            var resultMin = stepsResult.Min();
            
            // The answer is the smallest of all input-limited and output-limited counts.
            return UnityEngine.Mathf.Min(producingMin, resultMin);
		}

		public void Reset()
		{
            Progress.Value = 0;
		}

		public bool RecipeIsActual()
		{
			// Unlike the other stations, a recipe here also counts as actual only while every
			// consumed input is present in sufficient quantity.
			return Recipe != null && IsInputActual;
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
                var o = GetOutputOrEmpty(result.Thing.Uid);
				var amount = count * result.Amount;
				if(o.IsEmpty())
					o.Set(result.Item, amount);
				else
					o.Add(amount);
				
				eventParams.Add("item"+eventParamIndex, result.Item.Uid.Uid);
				eventParams.Add("quantity"+eventParamIndex++, amount.ToString());
                // The callback receives each result's item uid and the amount just stored, once
                // per result.
                _onCraft.Invoke(result.Item.Uid.Uid, amount);
            }

            _analitics.Event("game.craft.item.station", eventParams);
		}

		private void RemoveInput(int count)
		{
            foreach (var consume in Recipe.Consume)
            {
                var input = GetInput(consume.Thing.Uid);
                if (input != null)
                {
                    input.Remove(count * consume.Amount);    
                }
			}
		}
        
        private Cell GetInput(string uid)
        {
            return Input.FirstOrDefault(f => !f.IsEmpty() && f.Thing.Uid.Uid == uid);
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
