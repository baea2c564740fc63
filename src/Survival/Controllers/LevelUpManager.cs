/*
 * Shows the level-up view only when asked, passing level + 1, so level 4 displays 5.
 */
using Other;

namespace Survival.Controllers
{
    public class LevelUpManager
    {
        private readonly LevelUp _view;

        public LevelUpManager(LevelUp view)
        {
            _view = view;
        }

        public void LevelUp(int level, bool show)
        {
            if (show)
            {
                _view.Show(level + 1);
            }
        }
    }
}
