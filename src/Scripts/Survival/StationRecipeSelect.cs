/*
 * Zenject signal that passes one StationRecipe to each of its listeners.
 */
using Survival.Models;
using Zenject;

namespace Survival.Signals
{
    public class StationRecipeSelect : Signal<StationRecipe, StationRecipeSelect>
    {
    }
}
