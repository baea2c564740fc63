/*
 * Zenject signal that passes one float to each of its listeners.
 */
using Zenject;

namespace Survival.Signals
{
	public class LockInput : Signal<float, LockInput>
	{
	}
}
