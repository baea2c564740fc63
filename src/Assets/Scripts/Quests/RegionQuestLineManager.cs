namespace Quests
{
    // The quest line of the sea regions. SaveGameManager asks it to load its progress when a game is loaded or begun;
    // the regions' quests themselves are not in the game's files, so there is nothing to load yet.
    public class RegionQuestLineManager
    {
        public void Load()
        {
        }
    }
}
