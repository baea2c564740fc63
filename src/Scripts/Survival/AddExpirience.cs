/*
 * Zenject signal that passes a single int to each listener.
 */
using Zenject;

namespace Survival.Signals
{
	public class AddExpirience : Signal<int, AddExpirience>
	{
	}
}
