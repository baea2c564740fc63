/*
 * Zenject signal that passes one string to each of its listeners.
 */
using Zenject;

namespace Survival.Signals
{
	public class CharacteristicChanged : Signal<string, CharacteristicChanged>
	{
	}
}
