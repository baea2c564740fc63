/*
 * A panel that shows a bonus before and after an upgrade, along with the current level.
 */
namespace Survival.Windows.Panels.NewStations
{
	public interface IPowerUpPanel
	{
		void Initialize(string bonusBefore, string bonusAfter, int currentLevel);
	}
}
