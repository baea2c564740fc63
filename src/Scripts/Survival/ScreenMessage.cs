/*
 * Zenject signal that passes one ItemAdd value to each of its listeners.
 */
using Survival01;
using Zenject;

namespace Survival.Signals
{
	public class ScreenMessage : Signal<ItemAdd, ScreenMessage>
	{
	}
}
