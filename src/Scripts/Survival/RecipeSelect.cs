/*
 * Zenject signal that passes one Recipe to each of its listeners.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
	public class RecipeSelect : Signal<Recipe, RecipeSelect>
	{
	}
}
