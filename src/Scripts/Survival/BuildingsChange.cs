/*
 * Zenject signal that passes a List of strings to its listeners.
 */
using System.Collections.Generic;
using Zenject;

namespace Survival.Signals
{
	public class BuildingsChange : Signal<List<string>, BuildingsChange>
	{
	}
}
