// Stand-in for LootLocker's Unity SDK: the game only imports the namespace LootLockerTypes and calls no backend through it.
namespace LootLockerTypes
{
    internal static class Imported { }
}
