/*
 * Zenject signal that passes a bool and an Index value to listeners.
 */
using Survival.Activities;
using Zenject;

namespace Survival.Signals
{
	public class PlayerOnIsland : Signal<bool, Index, PlayerOnIsland>
	{
	}
}
