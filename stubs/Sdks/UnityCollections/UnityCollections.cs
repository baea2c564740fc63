// Stand-in for Unity's Collections package: the game only imports the namespace Unity.Collections and uses nothing in it.
namespace Unity.Collections
{
    internal static class Imported { }
}
