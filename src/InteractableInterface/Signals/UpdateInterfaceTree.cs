/*
 * A Zenject signal that carries no arguments.
 */
using Zenject;

namespace InteractableInterface.Signals
{
	public class UpdateInterfaceTree: Signal<UpdateInterfaceTree>
	{
		
	}
}
