/*
 * Zenject signals that each carry two strings.
 */
using Zenject;

namespace InteractableInterface.Signals
{
	public class RegisterInteractable : Signal<string, string, RegisterInteractable>
	{
	}

	public class UnregisterInteractable : Signal<string, string, UnregisterInteractable>
	{
	}
}
