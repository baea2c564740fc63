/*
 * Zenject signal that passes a string and a float to listeners.
 */
using Zenject;

namespace Survival.Signals
{
	public class VehiclePause : Signal<string, float, VehiclePause>
	{
	}
}
