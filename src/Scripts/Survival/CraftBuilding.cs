/*
 * Zenject signal that passes a Cell and three separate Action callbacks.
 */
using Containers.Models;
using System;
using Zenject;

namespace Survival.Signals
{
	public class CraftBuilding : Signal<Cell, Action, Action, Action, CraftBuilding>
	{
	}
}
