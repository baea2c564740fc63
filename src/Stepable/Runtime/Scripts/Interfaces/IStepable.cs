/*
 * Per-step callback paired with a pause flag.
 */
using UnityEngine;

namespace Spreadsheets.Stepables
{
	public interface IStepable
	{
		bool IsPaused { get; }
		
		void Step();
	}
}
