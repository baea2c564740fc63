/*
 * Zenject signal that passes an IEnemyManager instance to its listeners.
 */
using Survival.Ai.Enemy.Interfaces;
using Zenject;

namespace Survival.Signals
{
	public class EnemyCreate : Signal<IEnemyManager, EnemyCreate>
	{
	}
}
