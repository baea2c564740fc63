/*
 * Zenject signal that passes two int and IStorage pairs, in int, IStorage, int, IStorage order.
 */
using Containers;
using Zenject;

namespace Survival.Signals
{
	public class PutInBelt : Signal<int, IStorage, int, IStorage, PutInBelt>
	{
	}
}
