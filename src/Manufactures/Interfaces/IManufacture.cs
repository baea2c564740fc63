/*
 * Contract for a recipe-driven process that holds input and output cells and a progress entry;
 * Execute takes an int delta and returns an int.
 */
using Containers.Models;
using Survival.Models;

namespace Manufactures
{
	public interface IManufacture
	{
		StationRecipe Recipe { get; set; }

		Cell[] Input { get; set; }
		Cell[] Output { get; set; }
		LongEntry Progress { get; set; }

		long Estimaged { get; }
		float Percentage { get; }
		int Duration { get; }

		int Execute(int delta);

		void Reset();

		bool RecipeIsActual();
		int CalculateSteps();
	}
}
