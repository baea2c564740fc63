/*
 * Zenject signal that passes one int to each of its listeners.
 */
using Zenject;

namespace Survival.Signals
{
	public class GetPickable : Signal<int, GetPickable>
	{
	}
}
