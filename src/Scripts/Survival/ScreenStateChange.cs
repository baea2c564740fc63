/*
 * Zenject signal that passes one ScreenState value to each of its listeners.
 */
using Survival.Windows;
using Zenject;

namespace Survival.Signals
{
	public class ScreenStateChange : Signal<ScreenState, ScreenStateChange>
	{
	}
}
