/*
 * Zenject signal fired by a description object's Show, carrying that object.
 */
using InteractableDescription.Test;
using Zenject;

namespace InteractableDescription.Signals
{
	public class DescriptionClick : Signal<BaseObjectDescription, DescriptionClick>
	{
	}
}
