/*
 * A Zenject signal that carries a hunger and thirst check request.
 */
using Zenject;

namespace ItemsPurchase.Signals01
{
	public class TryRemoveStatus01 : Signal<ItemsPurchaseManager.StatusData, TryRemoveStatus01>
	{
	}
}
