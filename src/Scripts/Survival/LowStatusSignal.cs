/*
 * Zenject signal that passes a bool, then a string, to listeners.
 */
using Zenject;

namespace Survival.Signals
{
	public class LowStatusSignal : Signal<bool, string, LowStatusSignal>
	{
	}
}
