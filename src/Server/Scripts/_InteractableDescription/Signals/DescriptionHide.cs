/*
 * Zenject signal fired when a description object is dismissed or disabled, carrying that object.
 */
using InteractableDescription.Test;
using Zenject;

namespace InteractableDescription.Signals
{
	public class DescriptionHide : Signal<BaseObjectDescription, DescriptionHide>
	{
	}
}
