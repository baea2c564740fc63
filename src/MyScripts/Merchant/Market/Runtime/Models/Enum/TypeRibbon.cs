/*
 * Shop ribbon labels; None comes last, so its value is 6, not 0.
 */
namespace DefaultNamespace.ModernShop
{
    public enum TypeRibbon
    {
        Special,
        New,
        Best,
        Limited,
        Sales,
        Free,
        None
    }
}
