/*
 * Zenject signal that passes one PickableComponent to each of its listeners.
 */
using Survival.Components;
using Zenject;

namespace Survival.Signals
{
	public class DoPickup : Signal<PickableComponent, DoPickup>
	{
	}
}
