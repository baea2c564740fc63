// Stand-in for Aptabase's Unity SDK: the game only imports the namespace Aptabase and calls nothing in it.
namespace Aptabase
{
    internal static class Imported { }
}
