/*
 * Zenject signal that passes two GameObject references to its listeners.
 */
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
	public class LongrangeHit : Signal<GameObject, GameObject, LongrangeHit>
	{
	}
}
