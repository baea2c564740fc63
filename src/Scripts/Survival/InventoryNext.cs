/*
 * Zenject signal with no payload; listeners receive no arguments when it fires.
 */
using Zenject;

namespace Survival.Signals
{
	public class InventoryNext : Signal<InventoryNext>
	{
	}
}
