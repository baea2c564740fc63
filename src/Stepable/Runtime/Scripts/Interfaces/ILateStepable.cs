/*
 * Late-step callback paired with a pause flag.
 */
namespace Spreadsheets.Stepables
{
	public interface ILateStepable
	{
		bool IsPaused { get; }
		
		void LateStep();
	}
}
