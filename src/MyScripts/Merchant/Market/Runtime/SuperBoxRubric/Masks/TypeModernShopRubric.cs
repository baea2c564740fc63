/*
 * Shop section kinds: ordinary, mail, soon, and shop inside craft.
 */
namespace DefaultNamespace.ModernShop
{
    public enum TypeModernShopRubric
    {
        Ordinary,
        Mail,
        Soon,
        ShopInCraft
    }
}
