/*
 * Zenject signal that passes one UIStationComponent to each of its listeners.
 */
using Survival.Components;
using Zenject;

namespace Survival.Signals
{
	public class OpenStation : Signal<UIStationComponent, OpenStation>
	{
	}
}
