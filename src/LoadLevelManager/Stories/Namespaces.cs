// Namespaces of the level loader's stories that the game's files import but use nothing from.
namespace LoadLevelManager.Stories
{
    internal static class Imported { }
}

namespace LoadLevelManager.Stories.LuckyChest.Signals
{
    internal static class Imported { }
}
