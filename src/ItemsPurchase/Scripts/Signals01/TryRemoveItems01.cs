/*
 * A Zenject signal that carries an item request to the items purchase manager.
 */
using Zenject;

namespace ItemsPurchase.Signals01
{
	public class TryRemoveItems01 : Signal<ItemsPurchaseManager.IngredientData, TryRemoveItems01>
	{
	}
}
