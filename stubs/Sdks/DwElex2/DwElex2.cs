// Stand-in for the third-party asset package DW.ELEX2: the game only imports the namespace DW.ELEX2.General and uses nothing in it.
namespace DW.ELEX2.General
{
    internal static class Imported { }
}
