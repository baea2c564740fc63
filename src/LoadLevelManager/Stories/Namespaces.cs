/*
 * Declares empty classes so these two namespaces exist and can be imported.
 */
namespace LoadLevelManager.Stories
{
    internal static class Imported { }
}

namespace LoadLevelManager.Stories.LuckyChest.Signals
{
    internal static class Imported { }
}
