/*
 * Zenject signal that passes an IEnemyManager instance to its listeners.
 */
using Survival.Ai.Enemy.Interfaces;
using Zenject;

namespace Survival.Signals
{
	public class EnemyDestroy : Signal<IEnemyManager, EnemyDestroy>
	{
	}
}
