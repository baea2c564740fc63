/*
 * Zenject signal that passes a ThingType and an int to listeners.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
	public class AddItemMessage : Signal<ThingType, int, AddItemMessage>
	{
	}
}
