/*
 * Each frame, as a Zenject tickable, calls Step on every injected stepable that is not paused,
 * then LateStep on every late stepable that is not paused. All steps of a tick therefore finish
 * before any late step begins.
 */
using System.Collections.Generic;
using Zenject;

namespace Spreadsheets.Stepables
{
	public class StepableManager : ITickable
	{
		private readonly List<IStepable> _stepables;
		private readonly List<ILateStepable> _lateStepables;

		/// <summary>
		/// Both lists come from injection and are iterated in their given order, which sets the
		/// call order within each phase.
		/// </summary>
		public StepableManager(List<IStepable> stepables, List<ILateStepable> lateStepables)
		{
			_stepables = stepables;
			_lateStepables = lateStepables;
		}

		public void Tick()
		{
			foreach (var stepable in _stepables)
			{
				if (!stepable.IsPaused)
				{
					stepable.Step();
				}
			}

			foreach (var stepable in _lateStepables)
			{
				if (!stepable.IsPaused)
				{
					stepable.LateStep();
				}
			}
		}
	}
}
