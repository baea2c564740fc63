/*
 * Zenject signal that passes a string and an int to listeners.
 */
using Zenject;

namespace Survival.Signals
{
	public class DamageOnZombieRaft : Signal<string, int, DamageOnZombieRaft>
	{
	}
}
