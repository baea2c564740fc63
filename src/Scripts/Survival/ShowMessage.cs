/*
 * Zenject signal that passes a string and an object array to listeners.
 */
using Zenject;

namespace Survival.Signals
{
	public class ShowMessage : Signal<string, object[], ShowMessage>
	{
	}
}
