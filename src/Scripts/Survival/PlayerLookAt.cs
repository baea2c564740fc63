/*
 * Zenject signal that passes a Vector3 and a float to listeners.
 */
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
	public class PlayerLookAt : Signal<Vector3, float, PlayerLookAt>
	{
	}
}
