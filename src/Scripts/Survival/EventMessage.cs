/*
 * Zenject signal that passes a string and an EventMessageType to listeners.
 */
using Survival.Windows;
using Zenject;

namespace Survival.Signals
{
	public class EventMessage : Signal<string, EventMessageType, EventMessage>
	{
	}
}
