/*
 * Shop cell layouts, including mail, timer, appwall, super box and free variants.
 */
namespace DefaultNamespace.ModernShop
{
    public enum TypeModernShopCell
    {
        Small,
        Big,
        Mail,
        MailEmpty,
        OneItem,
        Timer,
        Appwall,
        RandomSmall,
        SuperBox,
        SuperBoxFree,
        SmallFree,
    }
}
