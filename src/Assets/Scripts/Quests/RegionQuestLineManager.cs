/*
 * Placeholder quest-line manager: Load does nothing and keeps no state.
 */
namespace Quests
{
	public class RegionQuestLineManager
	{
		public void Load()
		{
		}
	}
}
